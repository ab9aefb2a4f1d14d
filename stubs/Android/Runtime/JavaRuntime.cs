// Stand-in for the Xamarin.Android Java bridge (Android.Runtime, Java.Lang, Java.Interop).
// There is no Java VM on these machines: class and method lookups give zero handles, calls do
// nothing, and object lookups give null. Only the members the project calls are declared.
using System;
using System.Collections.Generic;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Constructor |
                    AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }

        /// <summary>
        /// The signature and connector are dropped here. The real attribute keeps them in its
        /// Signature and Connector properties.
        /// </summary>
        public RegisterAttribute(string name, string signature, string connector) : this(name) { }

        public string Name { get; private set; }
        public bool DoNotGenerateAcw { get; set; }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    /// <summary>One JNI argument slot; without a VM only the handle is kept.</summary>
    public struct JValue
    {
        private readonly long _value;

        public JValue(IntPtr handle) { _value = handle.ToInt64(); }
        public JValue(IJavaObject value) { _value = value == null ? 0 : value.Handle.ToInt64(); }
        public JValue(bool value) { _value = value ? 1 : 0; }
        public JValue(int value) { _value = value; }
        public JValue(long value) { _value = value; }
    }

    public static class JNIEnv
    {
        public static IntPtr FindClass(string classname) { return IntPtr.Zero; }
        /// <summary>
        /// This returns the cached handle unchanged, even when it is zero. The real method looks up
        /// the class and stores it into the cache when the cache is zero.
        /// </summary>
        public static IntPtr FindClass(string classname, ref IntPtr cachedHandle) { return cachedHandle; }
        public static IntPtr StartCreateInstance(Type type, string signature, params JValue[] args) { return IntPtr.Zero; }
        public static IntPtr StartCreateInstance(IntPtr kls, IntPtr method, params JValue[] args) { return IntPtr.Zero; }
        public static void FinishCreateInstance(IntPtr instance, string signature, params JValue[] args) { }
        public static void FinishCreateInstance(IntPtr instance, IntPtr kls, IntPtr method, params JValue[] args) { }
        public static IntPtr GetMethodID(IntPtr kls, string name, string signature) { return IntPtr.Zero; }
        public static IntPtr GetStaticMethodID(IntPtr kls, string name, string signature) { return IntPtr.Zero; }
        public static IntPtr GetStaticFieldID(IntPtr kls, string name, string signature) { return IntPtr.Zero; }
        public static bool GetStaticBooleanField(IntPtr kls, IntPtr field) { return false; }
        public static int GetStaticIntField(IntPtr kls, IntPtr field) { return 0; }
        public static void SetStaticField(IntPtr kls, IntPtr field, bool value) { }
        public static void SetStaticField(IntPtr kls, IntPtr field, int value) { }
        public static IntPtr CallStaticObjectMethod(IntPtr kls, IntPtr method, params JValue[] args) { return IntPtr.Zero; }
        public static void CallStaticVoidMethod(IntPtr kls, IntPtr method, params JValue[] args) { }
        public static bool CallStaticBooleanMethod(IntPtr kls, IntPtr method, params JValue[] args) { return false; }
        public static bool CallBooleanMethod(IntPtr obj, IntPtr method, params JValue[] args) { return false; }
        public static void CallVoidMethod(IntPtr obj, IntPtr method, params JValue[] args) { }
        public static IntPtr NewString(string value) { return IntPtr.Zero; }
        public static IntPtr NewArray(string[] value) { return IntPtr.Zero; }
        public static void CopyArray(IntPtr source, string[] destination) { }
        public static string GetString(IntPtr value, JniHandleOwnership transfer) { return null; }
        public static void DeleteLocalRef(IntPtr value) { }
        public static void DeleteGlobalRef(IntPtr value) { }
        public static IntPtr NewGlobalRef(IntPtr value) { return IntPtr.Zero; }
        public static IntPtr GetObjectClass(IntPtr value) { return IntPtr.Zero; }
        public static bool IsInstanceOf(IntPtr obj, IntPtr kls) { return false; }
        public static string GetClassNameFromInstance(IntPtr value) { return null; }
    }

    public static class JNINativeWrapper
    {
        /// <summary>
        /// This returns the delegate itself. The real wrapper adds exception marshalling around it.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) { return dlg; }
    }

    /// <summary>A dictionary that would be backed by a java.util.HashMap; here a plain one.</summary>
    public class JavaDictionary<K, V> : Dictionary<K, V>, IJavaObject
    {
        public IntPtr Handle { get { return IntPtr.Zero; } }

        public void Dispose() { }

        public static JavaDictionary<K, V> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
        {
            // Any non-zero handle gives a new empty dictionary here, whereas the real method wraps
            // the Java map with its entries.
            return handle == IntPtr.Zero ? null : new JavaDictionary<K, V>();
        }

        public static IntPtr ToLocalJniHandle(IDictionary<K, V> dictionary) { return IntPtr.Zero; }
    }

    public static class JavaObjectExtensions
    {
        public static JavaDictionary<K, V> ToInteroperableCollection<K, V>(this IDictionary<K, V> dictionary)
        {
            var result = new JavaDictionary<K, V>();
            if (dictionary != null)
                foreach (var pair in dictionary) result[pair.Key] = pair.Value;
            return result;
        }
    }

    /// <summary>Generated resource designers call this at start; there are no ids to update here.</summary>
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Java.Interop
{
    internal static class Namespace { }
}

namespace Java.Lang
{
    using Android.Runtime;

    public class Object : IJavaObject
    {
        public Object() { }

        protected Object(IntPtr javaReference, JniHandleOwnership transfer)
        {
            Handle = javaReference;
        }

        public IntPtr Handle { get; private set; }

        protected virtual IntPtr ThresholdClass { get { return IntPtr.Zero; } }

        protected virtual Type ThresholdType { get { return typeof(Object); } }

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            Handle = value;
        }

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            return null;
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            return null;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // This only clears the handle. The real Dispose also releases the Java reference.
            Handle = IntPtr.Zero;
        }
    }

    public class Exception : System.Exception, IJavaObject
    {
        public Exception() { }

        public Exception(string message) : base(message) { }

        public IntPtr Handle { get { return IntPtr.Zero; } }

        public void Dispose() { }
    }
}
