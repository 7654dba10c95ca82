// The plain stand-in for Unity's engine: the Java bridge, reaching C# stand-ins of the Java classes by their full names.
using System;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	// A Java object is a C# object; a Java class is the C# type whose full name is the Java class
	// name (nested classes as Outer$Inner), looked up among the loaded assemblies.
	public class AndroidJavaObject : IDisposable
	{
		static int lastHandle;

		internal Type type;
		internal object instance;
		IntPtr handle;

		internal AndroidJavaObject(Type type, object instance)
		{
			this.type = type;
			this.instance = instance;
		}

		internal static Type FindClass(string className)
		{
			string name = className.Replace('/', '.').Replace('$', '+');
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies()) {
				Type t = asm.GetType(name);
				if (t != null) {
					return t;
				}
			}
			throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
		}

		public void CallStatic(string methodName, params object[] args) { Invoke(methodName, true, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Convert<T>(Invoke(methodName, true, args)); }
		public void Call(string methodName, params object[] args) { Invoke(methodName, false, args); }
		public T Call<T>(string methodName, params object[] args) { return Convert<T>(Invoke(methodName, false, args)); }

		public T GetStatic<T>(string fieldName)
		{
			const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
			FieldInfo f = type.GetField(fieldName, flags);
			if (f != null) {
				return Convert<T>(f.GetValue(null));
			}
			PropertyInfo p = type.GetProperty(fieldName, flags);
			if (p != null) {
				return Convert<T>(p.GetValue(null));
			}
			throw new AndroidJavaException("java.lang.NoSuchFieldError: " + type.FullName + "." + fieldName);
		}

		public IntPtr GetRawObject()
		{
			if (handle == IntPtr.Zero) {
				handle = new IntPtr(Interlocked.Increment(ref lastHandle));
			}
			return handle;
		}

		public void Dispose() { }

		object Invoke(string methodName, bool isStatic, object[] args)
		{
			args = args ?? new object[0];
			if (!isStatic && instance == null) {
				throw new AndroidJavaException("java.lang.NullPointerException: " + methodName);
			}
			BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy
				| (isStatic ? BindingFlags.Static : BindingFlags.Instance);
			Type t = isStatic ? type : instance.GetType();
			foreach (bool ignoreCase in new[] { false, true }) {
				foreach (MethodInfo m in t.GetMethods(flags)) {
					if (!string.Equals(m.Name, methodName, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) {
						continue;
					}
					object[] converted = Match(m.GetParameters(), args);
					if (converted == null) {
						continue;
					}
					try {
						return m.Invoke(isStatic ? null : instance, converted);
					} catch (TargetInvocationException e) {
						throw new AndroidJavaException(e.InnerException.GetType().FullName + ": " + e.InnerException.Message);
					}
				}
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: " + t.FullName + "." + methodName);
		}

		static object[] Match(ParameterInfo[] ps, object[] args)
		{
			if (ps.Length != args.Length) {
				return null;
			}
			object[] result = new object[args.Length];
			for (int i = 0; i < args.Length; i++) {
				Type pt = ps[i].ParameterType;
				object a = args[i];
				AndroidJavaObject wrapped = a as AndroidJavaObject;
				if (wrapped != null && !pt.IsInstanceOfType(wrapped)) {
					a = wrapped.instance;
				}
				if (a == null) {
					if (pt.IsValueType) {
						return null;
					}
				} else if (!pt.IsInstanceOfType(a)) {
					if (!pt.IsPrimitive || !a.GetType().IsPrimitive) {
						return null;
					}
					a = System.Convert.ChangeType(a, pt);
				}
				result[i] = a;
			}
			return result;
		}

		static T Convert<T>(object value)
		{
			if (value == null) {
				return default(T);
			}
			if (value is T) {
				return (T)value;
			}
			if (typeof(T) == typeof(AndroidJavaObject)) {
				return (T)(object)new AndroidJavaObject(value.GetType(), value);
			}
			if (typeof(T) == typeof(string)) {
				return (T)(object)value.ToString();
			}
			return (T)System.Convert.ChangeType(value, typeof(T));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(FindClass(className), null) { }
	}
}
