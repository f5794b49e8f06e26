/*
 * Discovers connection factory types by scanning an assembly for ListedFactoryAttribute and
 * returns them as a name-to-type dictionary. The attribute stores the factory type it names; a
 * null type marks a class as listed without adding a factory.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Renromex.Chat.Source {

    public class ListedFactoryDictionary : Dictionary<string, Type> { }

    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class ListedFactoryAttribute : Attribute {

        private static List<ListedFactoryAttribute> Attributes = null;

        public static Dictionary<string, Type> List = new Dictionary<string, Type>();

        public readonly Type type;

        public ListedFactoryAttribute(Type type = null) {
            this.type = type;

            // Each attribute instance, when constructed, also records its type in the static List,
            // keyed by the type's short name.
            if (this.type != null && !List.ContainsKey(type.Name)) {
                List.Add(type.Name, type);
            }
        }

        public static IEnumerable<ListedFactoryAttribute> GetTypesWithAttribute(Assembly assembly = null) {

            assembly = assembly != null ? assembly : Assembly.GetExecutingAssembly();
            
            // Scanned once and cached, so the assembly argument matters only on the first call.
            if (Attributes == null) {
                Attributes = new List<ListedFactoryAttribute>();
                
                foreach (Type type in assembly.GetTypes()) {
                    var customAttributes = type.GetCustomAttributes(typeof(ListedFactoryAttribute), true);

                    if (customAttributes.Length > 0) {
                        foreach (ListedFactoryAttribute a in customAttributes) {
                            Attributes.Add(a);
                        }
                    }
                }
            }

            return Attributes;
        }

        public static ListedFactoryDictionary GetAllConnectionFactories() {
            var factoryList = new ListedFactoryDictionary();

            foreach (var attribute in GetTypesWithAttribute()) {
                var type = attribute.type;
                if (type != null)
                    factoryList.Add(type.Name, type);
            }

            return factoryList;
        }
    }
}
