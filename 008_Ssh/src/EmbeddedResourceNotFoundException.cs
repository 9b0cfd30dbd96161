/*
 * Exception raised when no searched assembly holds a resource with the requested digest.
 */
using System;

namespace Zalvitec
{
    [Serializable]
    public class EmbeddedResourceNotFoundException : Exception
    {
    }
}
