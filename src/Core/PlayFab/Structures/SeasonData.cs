using System;

namespace Core.PlayFab.Structures
{
    public class SeasonData
    {
        public string id; // для поиска и работы с таблицей в PF
        public string title; // для отображения игроку
        
        public string startDate;
        public string endDate;   
        
        /// <summary>
        /// Throws if id is not a numeric string. A null id gives 0.
        /// </summary>
        public int SeasonIndex => Convert.ToInt32(id);
    }
}
