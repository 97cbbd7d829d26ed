/*
 * Writes an object's property tree to the Debug output through Debug.WriteLine. PrintObjectGraph
 * resets the shared static objectList, then GetValues walks public properties recursively,
 * building "path=value" lines that are printed once the walk ends. objectList holds the hash codes
 * of objects already visited, so reaching the same object again returns nothing and reference
 * cycles end. Display is a second walker that prints as it goes and reuses the same objectList
 * without clearing it.
 */
namespace System {
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.Collections;
    using System.Reflection;
    using Voodoo.Utility;

    public static class DebugView {

        #region PROPERTIES

        /// <summary>
        /// Static, so every walk in the process shares this one list until PrintObjectGraph
        /// replaces it.
        /// </summary>
        private static List<int> objectList = new List<int>();

        #endregion PROPERTIES

        #region Methods

        public static void PrintObjectGraph(this object myObject) {
            objectList = new List<int>();
            if (myObject == null)
                print("NULL");
            else {
                Type myType = myObject.GetType();
                // The walk starts with an empty prefix, so top-level properties appear by bare
                // name, as in "Name=x", and nested ones with a dotted path, as in
                // "Address.City=x".
                List<string> ls = GetValues(myType, string.Empty, myObject);
                foreach (string s in ls) {
                    print(s);
                }
            }
        }

        private static List<string> GetValues(Type t, string prefix, object o) {
            if (o != null) {
                // A null object is never recorded, so null children can be reached any number of
                // times; a non-null object already in the list yields an empty result.
                if (objectList.Contains(o.GetHashCode()))
                    return new List<string>();
                else
                    objectList.Add(o.GetHashCode());
            }
            var list = new List<string>();
            foreach (var pi in t.GetProperties()) {
                Type memberType = pi.PropertyType;
                // A property is walked as a child object when its type fails isPrimitive and its
                // lower-cased type name does not contain system.data.metadata; every other
                // property prints as name=value.
                if (!memberType.isPrimitive() && !memberType.ToString().ToLower().Contains("system.data.metadata")) {
                    object member = null;
                    // pi.GetValue runs as the recursion argument and is stored in member; if the
                    // getter throws, member stays null, and an exception from the getter or the
                    // recursion is swallowed so that property adds no lines.
                    try {
                        // If the child value is null, the recursion runs with o null, which lists
                        // each primitive-like property of the child type as prefix.Name=NULL.
                        if (o != null)
                            list.AddRange(GetValues(memberType, prefix + pi.Name + ".", member = pi.GetValue(o, null)));
                    }
                    catch {
                    }

                    // An EntityCollection is matched by type name; after its own properties are
                    // walked above, its type name is added and each element is walked with an
                    // indexed prefix such as Orders[0]. and Orders[1].
                    if (member != null &&
                        member.GetType().ToString().Contains("System.Data.Objects.DataClasses.EntityCollection")) {
                        int i = 0;
                        IEnumerable collection = (IEnumerable)member;
                        if (collection != null)
                            list.Add(collection.GetType().ToString());
                        foreach (object subObject in collection) {
                            // Elements are walked by their runtime type, not by the declared
                            // element type.
                            list.AddRange(GetValues(subObject.GetType(), prefix + pi.Name + string.Format("[{0}].", i), subObject));
                            i++;
                        }
                    }

                } else {
                    object value = null;
                    string valueString = "NULL";
                    // Unlike the child branch above, an exception from this getter is not caught
                    // and stops the whole walk.
                    if (o != null)
                        value = pi.GetValue(o, null);
                    if (value != null)
                        valueString = value.ToString();

                    list.Add(prefix + pi.Name + "=" + valueString);
                }
            }
            return list;
        }

        private static void print(string s) {

            Debug.WriteLine(s);
        }

        /// <summary>
        /// Writes one Name=value line for a property of o, using NULL when the getter returns null.
        /// </summary>
        private static void print(PropertyInfo pi, object o) {

            string value = "NULL";
            object objVal = pi.GetValue(o, null);
            if (objVal != null)
                value = objVal.ToString();

            Debug.WriteLine(string.Format("{0}={1}", pi.Name, value));
        }
        /// <SUMMARY>
        /// Walks an object and prints its properties to the Debug window
        /// </SUMMARY>
        /// <PARAM name="myObject">An instance of the object to write to the Debug window.</PARAM>
        /// <PARAM name="objectType">The type of myObject.</PARAM>
        private static void Display(object myObject, Type objectType) {

            // The type name prints before the visited check, so a repeated object still shows its
            // type but nothing under it; when reached from a non-value property, this completes
            // the "Name=" the caller wrote.
            print(objectType.FullName);
            if (myObject != null) {
                if (objectList.Contains(myObject.GetHashCode()))
                    return;
                else
                    objectList.Add(myObject.GetHashCode());
            }

            if (myObject == null) {
                print("NULL");

            } else if (objectType.GetInterface("IEnumerable") != null) {
                // If the item is a list or enumerable

                foreach (object o in (IEnumerable)myObject) {
                    Display(o, o.GetType());
                }

            } else {
                // The item is not a list or enumerable
                // Walk the primitive properties
                ArrayList arrPrinted = new ArrayList();
                PropertyInfo myPropInfo = null;

                // GetMembers also returns fields, methods and events; only properties pass the
                // check below, and arrPrinted stops a name from printing twice.
                foreach (MemberInfo myMemberInfo in objectType.GetMembers()) {

                    if ((myMemberInfo.MemberType & MemberTypes.Constructor) != 0) {
                    } else {
                        if (object.ReferenceEquals(myMemberInfo.DeclaringType, typeof(object))) {
                            // Skip the properties of the base class
                            continue;
                        }
                        if (!arrPrinted.Contains(myMemberInfo.Name) & !((myMemberInfo.MemberType & MemberTypes.Property) == 0)) {
                            arrPrinted.Add(myMemberInfo.Name);
                            myPropInfo = (PropertyInfo)myMemberInfo;
                            // Value types and strings print inline; any other property is
                            // displayed recursively with its declared type, or as NULL.
                            if (myPropInfo.PropertyType.IsValueType
                                || myPropInfo.PropertyType.Equals(typeof(string))) {
                                // Print the value without the details of child objects
                                print(myPropInfo, myObject);
                            } else {
                                // Display the details of child objects
                                Debug.Write(myMemberInfo.Name);
                                Debug.Write("=");

                                Display(myPropInfo.GetValue(myObject, null), myPropInfo.PropertyType);
                            }
                        }
                    }
                } // foreach
            }
        }
        #endregion

    }
}
