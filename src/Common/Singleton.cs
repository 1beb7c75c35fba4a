namespace Common
{
    using System;
    using UnityEngine;

    public class Singleton<T> where T : class, new()
    {
        // Fields
        protected static T instance;

        // Properties
        public static T Instance
        {
            get
            {
                if (Singleton<T>.instance == null)
                {
                    Singleton<T>.instance = (T)Activator.CreateInstance<T>();
                    if (Singleton<T>.instance == null)
                    {
                        Debug.LogError("An instance of " + typeof(T) + " is needed in the scene, but there is none.");
                    }
                    else
                    {
                        Singleton<Help>.Instance.AddMessage("Create new singelton instance:" + typeof(T));
                    }
                }
                return Singleton<T>.instance;
            }
        }
    }
}
