/*
 * Subclasses raise PropertyChanged by passing a lambda such as () => Name; the member's name
 * becomes the event's property name.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace solraLor.XB.Utilities.UI
{
    /// <summary>
    /// 属性变更通知基类
    /// </summary>
    public class PropertyChangedNotify : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 通知属性变更，如 Notify(() => Name)
        /// </summary>
        protected void Notify<T>(Expression<Func<T>> property)
        {
            // Only a member-access body works; any other lambda body makes this cast throw
            // InvalidCastException.
            string name = ((MemberExpression)property.Body).Member.Name;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
