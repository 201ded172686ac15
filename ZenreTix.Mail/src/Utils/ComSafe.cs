/*
 * A null-safe chain over COM objects: With() steps from one object to the next, Do() reads the
 * result. Every object that the chain itself fetched is released through ComSafeHelper once the
 * next step has been taken; the object the chain starts from stays with its owner.
 */
using System;
using ZenreTix.Mail.Utils;

namespace ZenreTix.Util
{
    public class ComSafe<T>
    {
        private readonly T _item;
        private readonly bool _release;

        public ComSafe(T item) : this(item, false)
        {
        }

        private ComSafe(T item, bool release)
        {
            _item = item;
            _release = release;
        }

        public ComSafe<TR> With<TR>(Func<T, TR> next)
        {
            return new ComSafe<TR>(Do(next), true);
        }

        public TR Do<TR>(Func<T, TR> action)
        {
            if (_item == null)
                return default(TR);
            try
            {
                return action(_item);
            }
            finally
            {
                if (_release)
                    ComSafeHelper.Release(_item);
            }
        }
    }
}
