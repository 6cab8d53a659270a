/*
 * Enumerations of policy options for the TinyIoC container, covering duplicate registrations,
 * failed named resolutions and resolution of types that were never registered.
 */
using System.Linq.Expressions;

namespace TinyIoC
{
#pragma warning disable 1591 // xml comments

    public enum DuplicateImplementationActions
    {
        RegisterSingle,

        RegisterMultiple,

        Fail
    }

    public enum NamedResolutionFailureActions
    {
        AttemptUnnamedResolution,

        Fail,
    }

    public enum UnregisteredResolutionActions
    {
        AttemptResolve,

        Fail,
        
        GenericsOnly
    }

#pragma warning restore 1591 // xml comments
}
