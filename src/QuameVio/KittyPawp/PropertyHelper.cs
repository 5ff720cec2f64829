using System;
using System.Linq.Expressions;
using System.Reflection;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// Gives the property that a lambda such as x => x.col reads.
    /// </summary>
    public static class PropertyHelper<T>
    {
        public static PropertyInfo GetProperty<TValue>(Expression<Func<T, TValue>> selector)
        {
            Expression body = selector.Body;
            if (body is UnaryExpression)
            {
                body = ((UnaryExpression)body).Operand;
            }
            return (PropertyInfo)((MemberExpression)body).Member;
        }
    }
}
