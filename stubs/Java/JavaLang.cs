// Stand-in for the java.lang classes the Android bridge code calls (String, reflect.Array).
using System;
using UnityEngine;

namespace JavaStandIns
{
    [JavaClass("java.lang.String")]
    public class JavaString { }

    [JavaClass("java.lang.reflect.Array")]
    public static class JavaArray
    {
        public static object[] newInstance(Type componentType, int length) { return new object[length]; }
        public static void set(object[] array, int index, object value) { array[index] = value; }
    }
}
