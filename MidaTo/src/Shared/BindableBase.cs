namespace MidaTo.Shared
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Class BindableBase.
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    public class BindableBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="suppressEvent">if set to <c>true</c> [suppress event].</param>
        protected virtual void OnPropertyChanged(string propertyName = null, bool suppressEvent = false)
        {
            // The handler is copied first, so a subscriber removed on another thread between the
            // check and the call cannot leave a null delegate being invoked.
            var propChanged = this.PropertyChanged;
            if (propChanged != null && !suppressEvent)
            {
                // syncRoot is static, so notifications from every instance of every subclass are
                // serialized on one lock. A handler that blocks holds up all of them.
                lock (syncRoot)
                {
                    propChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        /// <summary>
        /// Called when [property changed], with the property named by a lambda such as
        /// () =&gt; Name.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyExpression">A lambda whose body is the property.</param>
        protected void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            MemberExpression member = propertyExpression.Body as MemberExpression;
            this.OnPropertyChanged(member?.Member.Name);
        }

        /// <summary>
        /// Sets the property.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="storage">The storage.</param>
        /// <param name="value">The value.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="suppressEvent">if set to <c>true</c> [suppress event].</param>
        /// <param name="forceEvent">if set to <c>true</c> [force event].</param>
        protected virtual void SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null, bool suppressEvent = false, bool forceEvent = false)
        {
            // object.Equals handles null on either side. forceEvent raises the event even when the
            // value is equal. suppressEvent still stores the value but raises nothing.
            if (!object.Equals(storage, value) || forceEvent)
            {
                storage = value;
                this.OnPropertyChanged(propertyName, suppressEvent);
            }
        }

        /// <summary>
        /// The synchronize root
        /// </summary>
        protected static object syncRoot = new object();
    }
}
