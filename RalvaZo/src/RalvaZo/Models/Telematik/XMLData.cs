/*
 * Fills objects from XML by reflection and provides the path lookups this needs. FromXMLElement
 * walks every public property of the runtime type, reads element text at each attribute's path
 * through the GetValue extensions and stores it as a string. The extensions split a path at its
 * first slash and search descendants one step at a time. The static Namespaces map, filled by
 * getAllNamespaces, is shared by all calls; a namespace argument to GetValue is matched against
 * it.
 */
using System;
using System.Reflection;
using System.Xml;

namespace RalvaZo.Models.Telematik
{
    public abstract class XMLData
    {
	    public void FromXMLElement(XmlElement baseElement)
	    {
		    foreach (var property in GetType().GetProperties())
		    {
			    foreach (var attribute in property.GetCustomAttributes(true))
			    {
				    // Path
				    if (attribute is XMLPathAttribute)
				    {
					    var attr = attribute as XMLPathAttribute;
					    if (attr != null)
					    {
						    var value = baseElement.GetValue(attr.Path());
						    // The value is a string, so only string properties can carry these
						    // attributes; a missing element gives an empty string.
						    property.SetValue(this, value);
					    }
				    }
					// Version
				    else if (attribute is XMLVersionAttribute)
				    {
					    var attr = attribute as XMLVersionAttribute;
					    if (attr != null)
					    {
						    var majorValue = baseElement.GetValue(attr.PathMajor());
						    var minorValue = baseElement.GetValue(attr.PathMinor());
						    var revValue = baseElement.GetValue(attr.PathRevision());
						    // Values 1, 2 and 0 give "1.2.0"; missing parts stay empty, e.g.
						    // "1..".
						    property.SetValue(this, majorValue + "." + minorValue + "." + revValue);
					    }
				    }
			    }
		    }
	    }
    
	    public void FromXMLElement(XmlNode xmlNode)
	    {
		    // A node that is not an element becomes null here.
		    FromXMLElement(xmlNode as XmlElement);
	    }
    }

    public static class XMLExtensions
    {
	    private static System.Collections.Generic.Dictionary<String, String> Namespaces;

	    public static System.Collections.Generic.Dictionary<String, String> getAllNamespaces(this XmlDocument xDoc)
	    {
		    XmlNamespaceManager nsmgr = new XmlNamespaceManager(xDoc.NameTable);
		    // Replaced on every call, so only the namespaces of the most recently scanned document
		    // are available.
		    Namespaces = new System.Collections.Generic.Dictionary<String, String>();
		    System.Xml.XPath.XPathNavigator nav = xDoc.CreateNavigator();
		    while (nav.MoveToFollowing(System.Xml.XPath.XPathNodeType.Element))
		    {
			    // Local scope returns only the declarations made on the current element, so each
			    // declaration is met once while walking all elements.
			    foreach (var keyValue in nav.GetNamespacesInScope(XmlNamespaceScope.Local))

			    {
				    var key = keyValue.Key;
				    if (string.IsNullOrEmpty(key))
				    {
					    key = "DEFAULT";
				    }
				    // A URI declared again on a later element keeps the prefix it was first found with.
				    if (!Namespaces.ContainsKey(keyValue.Value))
				    {
					    Namespaces.Add(keyValue.Value, key);
				    }
			    }
		    }
		    return Namespaces;
	    }
	    
		public static string GetValue(this XmlNode element, string path, string xmlNS = "")
	    {
		    var ePath = path;
		    return (element as XmlElement).GetValue(ePath, xmlNS);
	    }

	    /// <summary>
	    /// Returns the first stored URI that contains the given text, or "*" (any namespace) when
	    /// none matches or no namespace is asked for.
	    /// </summary>
	    private static string GetNS(string NS)
	    {
		    if (NS != "")
		    {
			    // Namespaces stays null until getAllNamespaces has run, so a non-empty NS needs
			    // that call first.
			    foreach (var key in Namespaces.Keys)
			    {
				    if (key.Contains(NS))
				    {
					    return key;
				    }
			    }
		    }
		    return "*";
	    }
	    
		public static string GetValue(this XmlElement element, string path, string xmlNS = "")
	    {
		    // "a/b/c" splits into "a" and "b/c", so each step handles one name and recurses on the
		    // rest.
		    string[] parts = path.Split(new[]{'/'}, 2);
		    
		    // Takes the first descendant with that name at any depth, not only a direct child. The
		    // namespace applies to the first step only, since the recursive call passes
		    // none.
		    var firstElement = element.GetElementsByTagName(parts[0], GetNS(xmlNS))[0] as XmlElement;

		    if (firstElement != null)
		    {
			    if (parts.Length > 1)
			    {
				    return firstElement.GetValue(parts[1]);
			    }
			    // An empty element, or one whose first child is an element rather than text, has
			    // no first-child value and yields an empty string.
			    if (firstElement.FirstChild?.Value == null)
			    {
				    return "";
			    }
			    return firstElement.FirstChild.Value.ToString();
		    }
					return "";
	    }
	    public static XmlElement GetElement(this XmlNode element, string path, string xmlNS = "")
	    {
		    // The namespace argument is not passed on, so this lookup always matches any
		    // namespace.
		    return (element as XmlElement).GetElement(path, "");
	    }
	    
		public static XmlElement GetElement(this XmlElement element, string path, string xmlNS = "")
		{
			string[] parts = path.Split(new[]{'/'}, 2);
		    
			// Returns null when any step finds nothing.
			var firstElement = element.GetElementsByTagName(parts[0], "*")[0] as XmlElement;

			if (firstElement != null)
			{
				if (parts.Length > 1)
				{
					return firstElement.GetElement(parts[1]);
				}
				else
				{
					return firstElement;
				}
			}
			else
			{
				return null;
			}
		}
		
	    public static string GetAttribute(this XmlNode element, string path, string attribute, string xmlNS = "")
	    {
		    return (element as XmlElement).GetAttribute(path, attribute, xmlNS);
	    }
	    
	    public static string GetAttribute(this XmlElement element, string path, string attribute, string xmlNS = "")
	    {
		    string[] parts = path.Split(new char[]{'/'}, 2);
		    var firstElement = element.GetElementsByTagName(parts[0], "*")[0] as XmlElement;
		    if (firstElement != null)
		    {
			    if (parts.Length > 1)
			    {
				    return firstElement.GetAttribute(parts[1], attribute, "");
			    }
					
			    // A missing attribute gives an empty string, whereas a missing element on the path
			    // gives null.
			    var attr = firstElement.Attributes[attribute];
			    return attr != null ? attr.Value.ToString() : "";
		    }
			
			return null;
	    }
	}
}
