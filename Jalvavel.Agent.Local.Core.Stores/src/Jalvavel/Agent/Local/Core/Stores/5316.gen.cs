/*
 * Two stream and I/O helpers. One decides whether an IOException is a sharing violation by
 * searching its message text. The other converts a Stream to a byte array through
 * PermutedExecutionServices.ExecuteMethod.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Security.AccessControl;
using System.Security.Principal;
using Jalvavel.Agent.Core.Execution;

namespace Jalvavel.Agent.Local.Core.Stores
{
    public static class FileIOExceptionExtensions
    {
        public static bool IsSharingViolation(this IOException ex)
        {
            // A case-sensitive substring match on the message, so it returns true only when the
            // text holds this exact English phrase.
            return ex.Message.Contains("it is being used by another process");
        }
    }
}

namespace Jalvavel.Agent.Local.Core.Stores
{
    public static class StreamExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] ToByteArray(this Stream stream)
        {
            // As a static extension method, it passes null in place of an instance and sends the
            // stream as the only argument.
            return (byte[])PermutedExecutionServices.ExecuteMethod(null, "3dc12bdbd7334a0e8360fa7913845beb", "C6309A1EF22B0D3E219A04434A4D2D7C", new object[]{ stream}, null, null);
        }
    }
}
