/*
 * Empty MonoBehaviour; its Start and Update callbacks do nothing.
 */
using UnityEngine;

public class TestCompression : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
