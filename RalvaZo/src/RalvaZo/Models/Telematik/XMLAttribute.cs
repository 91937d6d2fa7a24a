/*
 * Property attributes naming where XMLData.FromXMLElement finds a value. XMLPathAttribute gives
 * one slash-separated element path. XMLVersionAttribute gives three paths, whose values are joined
 * with dots into one version string.
 */
using System;

namespace RalvaZo.Models.Telematik
{
    [AttributeUsage(AttributeTargets.Property)]
    public class XMLPathAttribute : Attribute
    {
	    private string _path;
    
        public XMLPathAttribute(string path)
        {
	        this._path = path;
        }

        public string Path()
        {
	        return _path;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class XMLVersionAttribute : Attribute
    {
        private string _pathMajor;
	    private string _pathMinor;
        private string _pathRevision;
    
        public XMLVersionAttribute(string pathMajor, string pathMinor, string pathRevision)
        {
	        this._pathMajor = pathMajor;
	        this._pathMinor = pathMinor;
	        this._pathRevision = pathRevision;
        }

        public string PathMajor()
        {
	        return _pathMajor;
        }

        public string PathMinor()
        {
	        return _pathMinor;
        }

        public string PathRevision()
        {
	        return _pathRevision;
        }
    }
}
