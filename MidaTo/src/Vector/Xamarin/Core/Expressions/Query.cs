/*
 * Serves as both the queryable source and every query composed on it. It stores only a provider
 * and an expression, and enumerating it hands the expression to the provider to execute.
 */
namespace Vector.Xamarin.Core.Expressions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;

    /// <summary>
    /// Provides IQueryable implementation
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class Query<T> : IOrderedQueryable<T>
    {
        private readonly Expression expression;
        private readonly IQueryProvider provider;

        public Query(IQueryProvider provider)
        {
            this.provider = provider;
            // A root query's expression is a constant holding the query itself, which lets the
            // provider find the source at the bottom of a composed tree.
            this.expression = Expression.Constant(this);
        }

        public Query(IQueryProvider provider, Expression expression)
        {
            this.provider = provider;
            this.expression = expression;
        }

        public IEnumerator<T> GetEnumerator()
        {
            // A null result from the provider becomes an empty sequence. Any other result must be
            // an IEnumerable<T>, or the cast throws.
            return ((IEnumerable<T>)this.provider.Execute(this.expression) ?? Enumerable.Empty<T>()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public Type ElementType => typeof(T);

        public Expression Expression => this.expression;

        public IQueryProvider Provider => this.provider;
    }
}
