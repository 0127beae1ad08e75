/*
 * Moves objects in and out of an XML document with XmlSerializer. Serialize2XmlElement writes an
 * object's serialized form as the inner XML of a given element, and ReadFromXmlNode reads a child
 * node back into a typed object. When no node name is given, GetNodeNameFromType works one out
 * from the type. It uses the XmlSerializer root name for enumerable types and the last segment of
 * ToString for other types, so reading finds what writing produced whenever those names agree.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Xml.Schema;
using System.Reflection;
using System.CodeDom;

namespace BIMStandardsManager.Helpers
{
    class XmlHelper
    {
        /// <summary>
        /// The declaration is omitted so that the text can sit inside an existing element, and
        /// assigning InnerXml replaces any children e already has. Flush must run before sb is
        /// read, or buffered output would be missing.
        /// </summary>
        public static void Serialize2XmlElement(object o, XmlElement e)
        {
            StringBuilder sb = new StringBuilder();

            XmlWriterSettings xwSettings = new XmlWriterSettings();
            xwSettings.Indent = true;
            xwSettings.OmitXmlDeclaration = true;
            XmlWriter xmlWriter = XmlWriter.Create(sb, xwSettings);

            XmlSerializer serializer = new XmlSerializer(o.GetType());

            // Serialize the object.
            serializer.Serialize(xmlWriter, o);
            xmlWriter.Flush();
            e.InnerXml = sb.ToString();
            xmlWriter.Close();
        }

        /// <summary>
        /// Has the C# CodeDom generator print a type reference, which yields the language alias
        /// where one exists; for example, System.Int32 becomes int.
        /// </summary>
        private static string GetTypeAliasName(System.Type t)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            using (StringWriter sw = new StringWriter(sb))
            {
                // create an expression from our type so we can have MSFT's CodeDom
                //  find the language-specific alias name for us
                CodeTypeReferenceExpression cex = new CodeTypeReferenceExpression(t);

                Microsoft.CSharp.CSharpCodeProvider cscp = new Microsoft.CSharp.CSharpCodeProvider();
                // write our little one line of code to the output stream
                cscp.GenerateCodeFromExpression(cex, sw, new System.CodeDom.Compiler.CodeGeneratorOptions());
            }
            return sb.ToString();
        }

        /// <summary>
        /// Keeps the text after the last '.' or '+', so "MyApp.Outer+Inner" gives "Inner", and a
        /// name containing neither character is returned whole.
        /// </summary>
        private static string ParseTypeBaseName(string typeFullName)
        {
            // Much easier to get the name from a type.
            // Type.Name will get "List" from "List'1[System.String]"
            int pos = typeFullName.LastIndexOfAny(new char[] { '.', '+' });
            if (pos != -1)
            {
                return typeFullName.Substring(pos + 1);
            }
            else
            {
                return typeFullName;
            }
        }

        private static string ParseTypeBaseName(string typeFullName, bool capFirst)
        {
            string typeAliasName = ParseTypeBaseName(typeFullName);
            if (capFirst)
            {
                // Upper-cases only the first character, so "int" becomes "Int".
                typeAliasName = typeAliasName.Substring(0, 1).ToUpper() + typeAliasName.Substring(1);
            }
            return typeAliasName;
        }

        /// <summary>
        /// Builds an instance of t to call ToString, so t needs a parameterless constructor. For an
        /// enumerable type, the root element name XmlSerializer would use is taken instead, such as
        /// ArrayOfString for List&lt;string&gt;. For other types, the ToString text is cut to its
        /// last segment, which is the class name when ToString is not overridden.
        /// </summary>
        private static string GetNodeNameFromType(Type t)
        {
            object o = Activator.CreateInstance(t);
            string nodeName = o.ToString();
            if (o is System.Collections.IEnumerable)
            {
                Type valueType;
                if (!t.IsGenericType)
                    valueType = t.BaseType;
                else
                {
                    Type[] typeParameters = t.GetGenericArguments();
                    valueType = typeParameters[0];
                }
                string typeAliasName = GetTypeAliasName(valueType);
                nodeName = new XmlReflectionImporter().ImportTypeMapping(t).ElementName;
            }
            else
            {
                nodeName = ParseTypeBaseName(nodeName);
            }
            return nodeName;
        }

        public static T ReadFromXmlNode<T>(XmlNode parentNode, string nodeName)
        {
            Type t = typeof(T);
            // This instance is replaced by the deserialized one below, but creating it still
            // requires T to have a parameterless constructor.
            T o = (T)Activator.CreateInstance(t);

            // nodeName is evaluated as an XPath relative to parentNode, and only the first match
            // is deserialized.
            XmlNode node = parentNode.SelectSingleNode(nodeName);

            XmlSerializer serializer = new XmlSerializer(typeof(T));

            XmlNodeReader nodeReader = new XmlNodeReader(node);

            o = (T)serializer.Deserialize(nodeReader);

            nodeReader.Close();

            return o;
        }

        /// <summary>
        /// Derives the node name from T and then delegates to the overload above.
        /// </summary>
        public static T ReadFromXmlNode<T>(XmlNode parentNode)
        {
            Type t = typeof(T);
            T o = (T)Activator.CreateInstance(t);

            string nodeName = GetNodeNameFromType(t);

            return ReadFromXmlNode<T>(parentNode, nodeName);
        }
    }
}
