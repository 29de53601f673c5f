// Stand-in for Zenject's [Inject] (library not present): marks constructors, fields, properties and methods the container fills.
using System;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute { }
}
