/*
 * Attribute that tags a property with a TypeDescriptor fixed at construction; AllowMultiple lets
 * one property carry several.
 */
using System;

namespace MidaTo.Shared
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = true)]
    internal sealed class DescriptorAttribute : Attribute
    {
        private readonly TypeDescriptor descriptor;
        public DescriptorAttribute(TypeDescriptor descriptor) => this.descriptor = descriptor;

        public TypeDescriptor Descriptor => descriptor;
    }
}
