/*
 * Wraps an Action<T> with a Guid Id. The implicit conversions run both ways, so a plain delegate
 * and the wrapper can be passed for each other. Invoke forwards to Callback, which must be set
 * first.
 */
using System;

namespace MidaTo.Shared.Internals
{
    public class ActionEx<T>
    {
        private T _value;
        public Guid Id { get; set; }
        public Action<T> Callback { get; set; }

        public ActionEx() { }
        public ActionEx(T t) => _value = t;

        public static implicit operator ActionEx<T>(Action<T> callback)
        {
            return new ActionEx<T>() { Callback = callback };
        }
        public static implicit operator Action<T>(ActionEx<T> calbackEx)
        {
            return calbackEx.Callback;
        }

        public void Invoke(T t)
        {
            Callback.Invoke(t);
        }
    }
}
