/*
 * Declares marker attributes with no logic of their own: one flags a method that raises
 * property-change notifications, optionally storing a parameter name, and two mark members or
 * parameters that may or must not be null.
 */
using System;

namespace Screens.Exchange.Annotations
{
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field |
        AttributeTargets.Parameter)]
    public class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
        public NotifyPropertyChangedInvocatorAttribute() { }
        public NotifyPropertyChangedInvocatorAttribute([NotNull] string parameterName)
        {
            ParameterName = parameterName;
        }

        [CanBeNull] public string ParameterName { get; private set; }
    }
    [AttributeUsage
    (AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter,
        Inherited = true)]
    public sealed class CanBeNullAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public sealed class NotNullAttribute : Attribute { }
}
