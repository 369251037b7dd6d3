/*
 * Reflection-based messaging that also reaches components on inactive objects. Each variant
 * collects MonoBehaviours and passes them to InvokeIfExists, which looks up an instance method of
 * the given name, public or not, and invokes it with the supplied arguments when one is found.
 * BroadcastToAll covers a single object's components, SendMessageToAll adds all descendants
 * including inactive ones, and SendMessageUpwardsToAll applies BroadcastToAll to the object and
 * then to each parent up to the root.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static UnityEngine.RectTransform;


namespace MessengerExtensions
{
    public static class MessengerThatIncludesInactiveElements
    {
        static void InvokeIfExists(this object objectToCheck, string methodName, params object[] parameters)
        {
            System.Type type = objectToCheck.GetType();
            // GetMethod throws AmbiguousMatchException when the type has several overloads with
            // this name, and Invoke throws when the arguments do not fit the found method's
            // parameters.
            MethodInfo methodInfo = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
            if (methodInfo != null)
            {
                methodInfo.Invoke(objectToCheck, parameters);
            }
        }

        public static void BroadcastToAll(this GameObject gameobject, string methodName, params object[] parameters)
        {
            MonoBehaviour[] components = gameobject.GetComponents<MonoBehaviour>();

            foreach (MonoBehaviour mb in components)
            {
                InvokeIfExists(mb, methodName, parameters);
            }
        }

        public static void BroadcastToAll(this Component component, string methodName, params object[] parameters)
        {
            BroadcastToAll(component.gameObject, methodName, parameters);
        }

        public static void SendMessageToAll(this GameObject gameobject, string methodName, params object[] parameters)
        {
            // Passing true includes components on inactive descendants; the object's own
            // components are included too.
            MonoBehaviour[] components = gameobject.GetComponentsInChildren<MonoBehaviour>(true);

            foreach (MonoBehaviour mb in components)
            {
                InvokeIfExists(mb, methodName, parameters);
            }
        }

        public static void SendMessageToAll(this Component component, string methodName, params object[] parameters)
        {
            SendMessageToAll(component.gameObject, methodName, parameters);
        }

        public static void SendMessageUpwardsToAll(this GameObject gameobject, string methodName, params object[] parameters)
        {
            Transform curGo = gameobject.transform;
            while (curGo != null)
            {
                BroadcastToAll(curGo.gameObject, methodName, parameters);
                curGo = curGo.parent;
            }
        }

        public static void SendMessageUpwardsToAll(this Component component, string methodName, params object[] parameters)
        {
            SendMessageUpwardsToAll(component.gameObject, methodName, parameters);
        }
    }
}
