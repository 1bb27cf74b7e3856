using System;
using System.Collections.Generic;
using CariVu.BangLib;
using CariVu.Model;
using CariVu.Services;
using Castle.DynamicProxy;

namespace CariVu.Tests
{
    /// <summary>
    /// The practice library seam IBangLib with only the exports a test gives; every other export
    /// reads as null, as a missing export of the real library does.
    /// </summary>
    internal class BangLibDouble : IInterceptor, IBangLibProvider
    {
        public static readonly IntPtr Database = (IntPtr) 1;
        private readonly Dictionary<string, Delegate> _exports = new Dictionary<string, Delegate>();

        public BangLibDouble()
        {
            BangLib = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IBangLib>(this);
        }

        public IBangLib BangLib { get; }
        public IBangLibPreferences BangLibPreferences => null;
        public string WorkingDir => null;
        public bool SupportsDirectVideoImport => BangLib.XpatTryAddVideoFiles != null;

        public BangLibDouble Export<T>(T function) where T : Delegate
        {
            _exports[typeof(T).Name] = function;
            return this;
        }

        public void Intercept(IInvocation invocation)
        {
            var name = invocation.Method.Name.Replace("get_", "");
            invocation.ReturnValue = name == nameof(IBangLib.Xdb) ? (object) Database : _exports.TryGetValue(name, out var export) ? export : null;
        }
    }
}
