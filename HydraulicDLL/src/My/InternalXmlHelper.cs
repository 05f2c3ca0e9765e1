/*
 * Helpers for LINQ to XML. Value and attribute accessors that take a sequence act only on its
 * first element. RemoveNamespaceAttributes strips namespace declarations from elements. A
 * declaration carrying an XNamespace annotation, as made by CreateNamespaceAttribute, is dropped
 * when an identical prefix and namespace is already in scope. Otherwise it is moved into a shared
 * attribute list, so later elements with the same declaration lose theirs.
 * RemoveNamespaceAttributesClosure stores the three shared arguments so the removal can run
 * element by element.
 */
using System.CodeDom.Compiler;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using System.Xml.Schema;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace HydraulicDLL.My
{
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed partial class InternalXmlHelper
    {
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        private InternalXmlHelper()
        {
        }
        /// <summary>
        /// Returns the first element's Value and ignores the rest. An empty sequence gives null.
        /// </summary>
        public static string get_Value(IEnumerable<XElement> source)
        {
            foreach (XElement item in source)
            {
                return item.Value;
            }
            return null;
        }

        /// <summary>
        /// Only the first element is changed. An empty sequence does nothing.
        /// </summary>
        public static void set_Value(IEnumerable<XElement> source, string value)
        {
            foreach (XElement item in source)
            {
                item.Value = value;
                break;
            }
        }

        /// <summary>
        /// The explicit string cast of a missing attribute gives null, so a missing attribute and
        /// an empty sequence both return null.
        /// </summary>
        public static string get_AttributeValue(IEnumerable<XElement> source, XName name)
        {
            foreach (XElement item in source)
            {
                return (string)item.Attribute(name);
            }
            return null;
        }

        /// <summary>
        /// XElement.SetAttributeValue removes the attribute when value is null, so passing null
        /// deletes it on the first element.
        /// </summary>
        public static void set_AttributeValue(IEnumerable<XElement> source, XName name, string value)
        {
            foreach (XElement item in source)
            {
                item.SetAttributeValue(name, value);
                break;
            }
        }

        /// <summary>
        /// Single-element form of the accessor above. A null source throws instead of returning
        /// null.
        /// </summary>
        public static string get_AttributeValue(XElement source, XName name)
        {
            return (string)source.Attribute(name);
        }

        public static void set_AttributeValue(XElement source, XName name, string value)
        {
            source.SetAttributeValue(name, value);
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public static XAttribute CreateAttribute(XName name, object value)
        {
            // Returning null lets the result be passed straight to an XElement constructor, which
            // ignores null content, so no attribute is created.
            if (value == null)
                return null;
            return new XAttribute(name, RuntimeHelpers.GetObjectValue(value));
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public static XAttribute CreateNamespaceAttribute(XName name, XNamespace ns)
        {
            // The declaration's value is the namespace URI.
            XAttribute xAttributes = new XAttribute(name, ns.NamespaceName);
            // The annotation marks this declaration for RemoveNamespaceAttributes. Declarations
            // without it are never touched there.
            xAttributes.AddAnnotation(ns);
            return xAttributes;
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public static object RemoveNamespaceAttributes(string[] inScopePrefixes, XNamespace[] inScopeNs, List<XAttribute> attributes, object obj)
        {
            object obj1;
            // Elements go to the XElement overload and sequences to the IEnumerable overload. Null
            // and any other object come back as they are.
            if (obj != null)
            {
                XElement xElement = obj as XElement;
                if (xElement != null)
                {
                    obj1 = InternalXmlHelper.RemoveNamespaceAttributes(inScopePrefixes, inScopeNs, attributes, xElement);
                    return obj1;
                }
                else
                {
                    IEnumerable enumerable = obj as IEnumerable;
                    if (enumerable != null)
                    {
                        obj1 = InternalXmlHelper.RemoveNamespaceAttributes(inScopePrefixes, inScopeNs, attributes, enumerable);
                        return obj1;
                    }
                }
            }
            obj1 = obj;
            return obj1;
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public static XElement RemoveNamespaceAttributes(string[] inScopePrefixes, XNamespace[] inScopeNs, List<XAttribute> attributes, XElement e)
        {
            XElement xElement;
            if (e != null)
            {
                XAttribute xAttributes = e.FirstAttribute;
                while (xAttributes != null)
                {
                    // The next attribute is read before any Remove, because a detached attribute
                    // has no parent and its NextAttribute is null.
                    XAttribute xAttributes1 = xAttributes.NextAttribute;
                    if (xAttributes.IsNamespaceDeclaration)
                    {
                        XNamespace xNamespaces = xAttributes.Annotation<XNamespace>();
                        string localName = xAttributes.Name.LocalName;
                        if ((object)xNamespaces != null)
                        {
                            // Both arrays are read at the same position, so inScopeNs must be at
                            // least as long as inScopePrefixes.
                            if (inScopePrefixes != null & inScopeNs != null)
                            {
                                int num = checked(inScopePrefixes.Length - 1);
                                for (int num1 = 0; num1 <= num; num1 = checked(num1 + 1))
                                {
                                    string str = inScopePrefixes[num1];
                                    XNamespace xNamespaces1 = inScopeNs[num1];
                                    // Only the first matching prefix decides. A matching prefix
                                    // with a different namespace keeps the declaration on this
                                    // element.
                                    if (localName.Equals(str))
                                    {
                                        // XNamespace instances are atomized, so reference equality
                                        // here means the same namespace URI.
                                        if (xNamespaces == xNamespaces1)
                                        {
                                            xAttributes.Remove();
                                        }
                                        // Clearing the variable marks the declaration as handled.
                                        // The loop continues from the saved next attribute.
                                        xAttributes = null;
                                        break;
                                    }
                                }
                            }
                            if (xAttributes != null)
                            {
                                if (attributes != null)
                                {
                                    int num2 = checked(attributes.Count - 1);
                                    for (int num3 = 0; num3 <= num2; num3 = checked(num3 + 1))
                                    {
                                        XAttribute item = attributes[num3];
                                        string str1 = item.Name.LocalName;
                                        XNamespace xNamespaces2 = item.Annotation<XNamespace>();
                                        // Entries without an annotation in the shared list are
                                        // skipped and never match.
                                        if ((object)xNamespaces2 != null)
                                        {
                                            if (localName.Equals(str1))
                                            {
                                                if (xNamespaces == xNamespaces2)
                                                {
                                                    xAttributes.Remove();
                                                }
                                                xAttributes = null;
                                                break;
                                            }
                                        }
                                    }
                                }
                                if (xAttributes != null)
                                {
                                    // The first unmatched declaration for a prefix is moved into
                                    // the shared list, where it serves as the match for later
                                    // elements.
                                    xAttributes.Remove();
                                    attributes.Add(xAttributes);
                                }
                            }
                        }
                    }
                    xAttributes = xAttributes1;
                }
                xElement = e;
            }
            else
            {
                xElement = null;
            }

            return xElement;
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private sealed class RemoveNamespaceAttributesClosure
        {
            /// <summary>
            /// These values are set once in the constructor and passed unchanged to every call, so
            /// all elements share one attributes list.
            /// </summary>
            private readonly string[] m_inScopePrefixes;
            private readonly XNamespace[] m_inScopeNs;
            private readonly List<XAttribute> m_attributes;
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            internal RemoveNamespaceAttributesClosure(string[] inScopePrefixes, XNamespace[] inScopeNs, List<XAttribute> attributes)
            {
                this.m_inScopePrefixes = inScopePrefixes;
                this.m_inScopeNs = inScopeNs;
                this.m_attributes = attributes;
            }

            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            internal XElement ProcessXElement(XElement elem)
            {
                return InternalXmlHelper.RemoveNamespaceAttributes(this.m_inScopePrefixes, this.m_inScopeNs, this.m_attributes, elem);
            }

            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            internal object ProcessObject(object obj)
            {
                XElement xElement = obj as XElement;
                if (xElement != null)
                {
                    return InternalXmlHelper.RemoveNamespaceAttributes(this.m_inScopePrefixes, this.m_inScopeNs, this.m_attributes, xElement);
                }
                else
                {
                    return obj;
                }
            }
        }
    }
}
