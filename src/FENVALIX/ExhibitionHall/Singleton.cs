/*
 * Lazily creates one T with Activator.CreateInstance on the first Instance access and returns it
 * from then on. T needs a public parameterless constructor.
 */
using UnityEngine;
namespace FENVALIX.ExhibitionHall
{
    public class Singleton<T> where T : class
    {
        private static T _instance;
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                  _instance = System.Activator.CreateInstance<T>();
                }
                return _instance;
            }
        }
    }
}
