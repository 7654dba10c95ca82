// The plain stand-in for Unity's engine: the Java bridge, reaching C# stand-ins of the Java classes by their full names.
using System;
using System.Reflection;

namespace UnityEngine
{
	// A Java object is a C# object; a Java class is the C# type whose full name is the Java class
	// name (nested classes as Outer$Inner), looked up among the loaded assemblies.
	public class AndroidJavaObject : IDisposable
	{
		static int lastHandle;

		readonly Type type;
		readonly object instance;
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
			throw new TypeLoadException("java.lang.ClassNotFoundException: " + className);
		}

		public void CallStatic(string methodName, params object[] args) { Invoke(methodName, true, args); }
		public T Call<T>(string methodName, params object[] args) { return Convert<T>(Invoke(methodName, false, args)); }

		// A static field of the class.
		public T GetStatic<T>(string fieldName)
		{
			FieldInfo f = type.GetField(fieldName, BindingFlags.Static | BindingFlags.Public);
			if (f == null) {
				throw new MissingFieldException("java.lang.NoSuchFieldError: " + type.FullName + "." + fieldName);
			}
			return Convert<T>(f.GetValue(null));
		}

		public IntPtr GetRawObject()
		{
			if (handle == IntPtr.Zero) {
				handle = new IntPtr(++lastHandle);
			}
			return handle;
		}

		public void Dispose() { }

		// The public method of that name whose parameters take the arguments (the callers pass
		// strings, ints and nulls, so an overload is told by its count and types).
		object Invoke(string methodName, bool isStatic, object[] args)
		{
			Type t = isStatic ? type : instance.GetType();
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance))) {
				if (m.Name == methodName && Takes(m.GetParameters(), args)) {
					return m.Invoke(instance, args);
				}
			}
			throw new MissingMethodException("java.lang.NoSuchMethodError: " + t.FullName + "." + methodName);
		}

		static bool Takes(ParameterInfo[] ps, object[] args)
		{
			if (ps.Length != args.Length) {
				return false;
			}
			for (int i = 0; i < args.Length; i++) {
				if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) {
					return false;
				}
			}
			return true;
		}

		// A Java object comes back wrapped; a value (bool, int) as it is.
		static T Convert<T>(object value)
		{
			if (value is T) {
				return (T)value;
			}
			return value == null ? default(T) : (T)(object)new AndroidJavaObject(value.GetType(), value);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(FindClass(className), null) { }
	}
}
