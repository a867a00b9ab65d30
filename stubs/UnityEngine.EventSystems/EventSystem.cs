// Stand-in for Unity's UI (UnityEngine.EventSystems): EventSystem, the scene's input dispatcher; no input is read here, a test calls the handlers.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
    }
}
