/*
 * Turns Parse tasks into callbacks. A coroutine on a single scene-surviving object polls the task
 * once per frame and calls back after it completes, so the callback runs from Unity's coroutine
 * loop.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// Waits for a Parse task and calls back on the main thread once it has ended; success is not
    /// faulted.
    /// </summary>
    public class ParseRunner : MonoBehaviour
    {
        static ParseRunner s_instance;

        static ParseRunner instance
        {
            get
            {
                if (s_instance == null)
                {
                    // Made on first use and kept across scene loads; a destroyed instance compares
                    // equal to null and is recreated.
                    s_instance = new GameObject("ParseRunner").AddComponent<ParseRunner>();
                    DontDestroyOnLoad(s_instance);
                }
                return s_instance;
            }
        }

        public static void ParseQuery<T>(Task<T> task, Action<bool, T> callback)
        {
            // The result is read only on success. A faulted or cancelled task passes false and
            // default(T), such as null for a reference type.
            instance.StartCoroutine(WaitFor(task, () => callback(!task.IsFaulted && !task.IsCanceled, task.IsFaulted || task.IsCanceled ? default(T) : task.Result)));
        }

        public static void ParseSave(Task task, Action<bool> callback)
        {
            instance.StartCoroutine(WaitFor(task, () => callback(!task.IsFaulted && !task.IsCanceled)));
        }

        static IEnumerator WaitFor(Task task, Action done)
        {
            // Polls IsCompleted, which is also true for faulted and cancelled tasks.
            while (!task.IsCompleted)
            {
                yield return null;
            }
            done();
        }
    }
}
