/*
 * Checks that the native runtime library loads and passes its interface check, and that
 * OIProjectGroup objects become collectable whether or not they were disposed.
 */
using System;
using System.Runtime.CompilerServices;
using OI_Runtime;
using Xunit;

namespace QuareRia.Tests
{
    /// <summary>The runtime stand-in built into build/native loads and reports the interface the binding expects.</summary>
    public class NativeRuntimeTests
    {
        [Fact]
        public void LibCheckPassesAgainstTheBuiltLibrary()
        {
            Assert.True(LibInvoke.LibCheck());
        }

        [Fact]
        public void AProjectGroupIsCollectedWithOrWithoutDispose()
        {
            var groups = DroppedProjectGroups();
            // Collect, wait for finalizers, then collect again, so objects kept alive only until
            // their finalizer ran are also reclaimed.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            Assert.False(groups[0].IsAlive);
            Assert.False(groups[1].IsAlive);
        }

        /// <summary>
        /// Not inlining keeps the created objects out of the caller's frame, so no local still
        /// holds them during collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static WeakReference[] DroppedProjectGroups()
        {
            Assert.True(LibInvoke.LibCheck());
            var disposed = new OIProjectGroup();
            disposed.Dispose();
            // One group is disposed and one never is; both are held only weakly.
            return new[] { new WeakReference(disposed), new WeakReference(new OIProjectGroup()) };
        }
    }
}
