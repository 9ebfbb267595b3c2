// Runs a test in its own load of the game's assemblies, so the scripts' static state starts fresh.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Isolated
{
    static bool inside;

    class Context : AssemblyLoadContext
    {
        readonly string dir;
        public Context(string dir) : base(true) { this.dir = dir; }
        protected override Assembly Load(AssemblyName name)
        {
            var path = Path.Combine(dir, name.Name + ".dll");
            return File.Exists(path) && !name.Name.StartsWith("xunit") ? LoadFromAssemblyPath(path) : null;
        }
    }

    /// <summary>Outside: runs the calling test again in a fresh load and returns true. Inside: returns false, so the test body runs.</summary>
    public static bool Run(object test, [CallerMemberName] string method = null)
    {
        if (inside) return false;
        var asm = test.GetType().Assembly;
        var ctx = new Context(Path.GetDirectoryName(asm.Location));
        try
        {
            var copy = ctx.LoadFromAssemblyPath(asm.Location);
            copy.GetType(typeof(Isolated).FullName).GetField(nameof(inside), BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
            var type = copy.GetType(test.GetType().FullName);
            try { type.GetMethod(method).Invoke(Activator.CreateInstance(type), null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
        finally { ctx.Unload(); }
        return true;
    }
}
