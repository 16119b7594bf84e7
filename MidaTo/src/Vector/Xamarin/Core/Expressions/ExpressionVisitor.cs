/*
 * Walks a LINQ expression tree and rebuilds it, giving subclasses an overridable hook for each
 * kind of node. Visit dispatches on the node type to a typed method. Each typed method visits its
 * children through Visit and builds a new node only if some child comes back as a different
 * object; otherwise it returns the node it was given. Because of this reference check, an override
 * that returns its input unchanged lets every ancestor be reused as is. Node types and member
 * bindings outside the handled set raise ArgumentException.
 */
namespace Vector.Xamarin.Core.Expressions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;

    internal abstract class ExpressionVisitor
    {
        public virtual Expression Visit(Expression expression)
        {
            // Every child passed in by a typed method must be non-null. That is why member access
            // and method calls check for a missing target before recursing.
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }

            switch (expression.NodeType)
            {
                case ExpressionType.Negate:
                case ExpressionType.NegateChecked:
                case ExpressionType.Not:
                case ExpressionType.Quote:
                case ExpressionType.UnaryPlus:
                case ExpressionType.Convert:
                case ExpressionType.ConvertChecked:
                case ExpressionType.ArrayLength:
                case ExpressionType.TypeAs:
                    return this.VisitUnary((UnaryExpression)expression);
                case ExpressionType.Add:
                case ExpressionType.AddChecked:
                case ExpressionType.Subtract:
                case ExpressionType.SubtractChecked:
                case ExpressionType.Multiply:
                case ExpressionType.MultiplyChecked:
                case ExpressionType.Divide:
                case ExpressionType.Modulo:
                case ExpressionType.And:
                case ExpressionType.AndAlso:
                case ExpressionType.Or:
                case ExpressionType.OrElse:
                case ExpressionType.Equal:
                case ExpressionType.NotEqual:
                case ExpressionType.LessThan:
                case ExpressionType.LessThanOrEqual:
                case ExpressionType.GreaterThan:
                case ExpressionType.GreaterThanOrEqual:
                case ExpressionType.Coalesce:
                case ExpressionType.ArrayIndex:
                case ExpressionType.RightShift:
                case ExpressionType.LeftShift:
                case ExpressionType.ExclusiveOr:
                case ExpressionType.Power:
                    return this.VisitBinary((BinaryExpression)expression);
                case ExpressionType.TypeIs:
                    return this.VisitTypeIs((TypeBinaryExpression)expression);
                case ExpressionType.Conditional:
                    return this.VisitConditional((ConditionalExpression)expression);
                case ExpressionType.Constant:
                    return this.VisitConstant((ConstantExpression)expression);
                case ExpressionType.Parameter:
                    return this.VisitParameter((ParameterExpression)expression);
                case ExpressionType.MemberAccess:
                    return this.VisitMemberAccess((MemberExpression)expression);
                case ExpressionType.Call:
                    return this.VisitMethodCall((MethodCallExpression)expression);
                case ExpressionType.Lambda:
                    return this.VisitLambda((LambdaExpression)expression);
                case ExpressionType.New:
                    return this.VisitNew((NewExpression)expression);
                case ExpressionType.NewArrayInit:
                case ExpressionType.NewArrayBounds:
                    return this.VisitNewArray((NewArrayExpression)expression);
                case ExpressionType.Invoke:
                    return this.VisitInvocation((InvocationExpression)expression);
                // Kinds such as Block, Assign, MemberInit or ListInit land here and stop the walk
                // with an exception.
                default:
                    throw new ArgumentException(string.Format("Unhandled expression type: '{0}'", expression.NodeType));
            }
        }

        protected virtual MemberBinding VisitBinding(MemberBinding binding)
        {
            // Only plain assignments are rebuilt; list and member-member bindings throw.
            if (binding.BindingType == MemberBindingType.Assignment)
            {
                return this.VisitMemberAssignment((MemberAssignment)binding);
            }

            throw new ArgumentException(string.Format("Unhandled binding type '{0}'", binding.BindingType));
        }

        protected virtual ElementInit VisitElementInitializer(ElementInit initializer)
        {
            var changed = this.VisitExpressionList(initializer.Arguments, out Expression[] newExpressions);
            // The rebuilt initializer keeps the same Add method and swaps in only the visited
            // arguments.
            return changed ? Expression.ElementInit(initializer.AddMethod, newExpressions) : initializer;
        }

        protected virtual Expression VisitUnary(UnaryExpression unary)
        {
            var operand = this.Visit(unary.Operand);
            if (operand != unary.Operand)
            {
                // MakeUnary keeps the node type, result type and any user-defined operator method
                // of the original.
                return Expression.MakeUnary(unary.NodeType, operand, unary.Type, unary.Method);
            }

            return unary;
        }

        protected virtual Expression VisitBinary(BinaryExpression binary)
        {
            var left = this.Visit(binary.Left);
            var right = this.Visit(binary.Right);
            LambdaExpression conversion = null;
            if (binary.Conversion != null)
            {
                // The conversion lambda, present on some Coalesce nodes, is visited too. It must
                // still be a lambda after visiting, or the cast throws.
                conversion = (LambdaExpression)this.Visit(binary.Conversion);
            }

            if (left != binary.Left || right != binary.Right || conversion != binary.Conversion)
            {
                // IsLiftedToNull and Method are copied from the original, so a rebuilt node keeps
                // its nullable and operator behaviour.
                return Expression.MakeBinary(binary.NodeType, left, right, binary.IsLiftedToNull, binary.Method, conversion);
            }

            return binary;
        }

        protected virtual Expression VisitTypeIs(TypeBinaryExpression typeBinary)
        {
            var expression = this.Visit(typeBinary.Expression);
            if (expression != typeBinary.Expression)
            {
                return Expression.TypeIs(expression, typeBinary.TypeOperand);
            }

            return typeBinary;
        }

        protected virtual Expression VisitConstant(ConstantExpression constant)
        {
            return constant;
        }

        protected virtual Expression VisitConditional(ConditionalExpression conditional)
        {
            var test = this.Visit(conditional.Test);
            var ifTrue = this.Visit(conditional.IfTrue);
            var ifFalse = this.Visit(conditional.IfFalse);
            if (test != conditional.Test || ifTrue != conditional.IfTrue || ifFalse != conditional.IfFalse)
            {
                return Expression.Condition(test, ifTrue, ifFalse);
            }

            return conditional;
        }

        protected virtual Expression VisitParameter(ParameterExpression parameter)
        {
            return parameter;
        }

        protected virtual Expression VisitMemberAccess(MemberExpression member)
        {
            // A static member has no target expression, so there is nothing to visit, and the null
            // compares equal to the original.
            var expression = member.Expression == null ? null : this.Visit(member.Expression);
            if (expression != member.Expression)
            {
                return Expression.MakeMemberAccess(expression, member.Member);
            }

            return member;
        }

        protected bool VisitExpressionList(IEnumerable<Expression> expressions, out Expression[] newExpressions)
        {
            // The input is copied to an array so it is enumerated once. The output array is filled
            // for every element even when nothing changes, and the result reports only whether any
            // element came back as a different object.
            var expressionsArray = expressions.ToArray();
            newExpressions = new Expression[expressionsArray.Length];

            var listChanged = false;

            for (var i = 0; i < expressionsArray.Length; i++)
            {
                var currentExpression = expressionsArray[i];
                var newExpression = this.Visit(currentExpression);
                newExpressions[i] = newExpression;
                if (currentExpression != newExpression)
                {
                    listChanged = true;
                }
            }

            return listChanged;
        }

        protected virtual Expression VisitMethodCall(MethodCallExpression methodCall)
        {
            var changed = false;
            Expression expression = null;
            // A static method call has no instance, so the null target is passed to
            // Expression.Call unchanged.
            if (methodCall.Object != null)
            {
                expression = this.Visit(methodCall.Object);
                changed = expression != methodCall.Object;
            }

            // Calling VisitExpressionList before the || matters. Written the other way round, a
            // changed target would short-circuit and the arguments would never be visited.
            changed = this.VisitExpressionList(methodCall.Arguments, out Expression[] newExpressions) || changed;
            if (changed)
            {
                return Expression.Call(expression, methodCall.Method, newExpressions);
            }

            return methodCall;
        }

        protected virtual MemberAssignment VisitMemberAssignment(MemberAssignment assignment)
        {
            var expression = this.Visit(assignment.Expression);
            if (expression != assignment.Expression)
            {
                return Expression.Bind(assignment.Member, expression);
            }

            return assignment;
        }

        protected virtual Expression VisitLambda(LambdaExpression lambda)
        {
            var expression = this.Visit(lambda.Body);
            var changed = expression != lambda.Body;
            // Parameters are visited like any other expression. VisitParameter returns each one
            // unchanged by default, so only an override that replaces parameters forces a rebuild
            // through this list.
            changed = this.VisitExpressionList(lambda.Parameters.Cast<Expression>(), out Expression[] newExpressions) || changed;
            if (changed)
            {
                // Without a delegate type, Expression.Lambda infers one from the types of the new
                // parameters and body.
                return Expression.Lambda(expression, newExpressions.Cast<ParameterExpression>().ToArray());
            }

            return lambda;
        }

        protected virtual Expression VisitNew(NewExpression nex)
        {
            if (this.VisitExpressionList(nex.Arguments, out Expression[] newExpressions))
            {
                // Passing the original Members keeps the member mapping that anonymous-type
                // constructions carry.
                return Expression.New(nex.Constructor, newExpressions, nex.Members);
            }

            return nex;
        }

        protected virtual Expression VisitNewArray(NewArrayExpression newArray)
        {
            if (this.VisitExpressionList(newArray.Expressions, out Expression[] newExpressions))
            {
                var elementType = newArray.Type.GetElementType();
                // NewArrayInit holds element values while NewArrayBounds holds dimension sizes, so
                // the original node type picks the factory. The element type comes from the array
                // type, for example int for int[].
                return newArray.NodeType == ExpressionType.NewArrayInit
                    ? Expression.NewArrayInit(elementType, newExpressions)
                    : Expression.NewArrayBounds(elementType, newExpressions);
            }

            return newArray;
        }

        protected virtual Expression VisitInvocation(InvocationExpression invocation)
        {
            // Arguments are visited before the invoked expression, so an override with side
            // effects sees them in that order.
            var changed = this.VisitExpressionList(invocation.Arguments, out Expression[] newExpressions);
            var expression = this.Visit(invocation.Expression);
            changed = expression != invocation.Expression || changed;
            if (changed)
            {
                return Expression.Invoke(expression, newExpressions);
            }

            return invocation;
        }
    }
}
