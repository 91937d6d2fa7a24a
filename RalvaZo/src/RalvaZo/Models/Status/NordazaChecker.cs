/*
 * Static guard helpers that test a condition and throw when it fails, mostly an
 * InvalidOperationException with a message built from the given name. Callers run them before
 * state changes such as connecting a reader or establishing a context.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using RalvaZo.Models.Data;

namespace RalvaZo.Models.Status
{
	public class NordazaChecker
	{
		const string MustNotBeEmpty = " must not be empty";
		
		/// <summary>
		/// Throws when c is false, so callers pass the condition that must hold.
		/// </summary>
		public static void Check(bool c, string msg)
		{
			if (c)
			{
				return;
			}
			
			throw new InvalidOperationException(msg);
		}

		public static void CheckExistence(object o, string name)
		{
			if (null == o)
			{
				throw new InvalidOperationException(name  + " does not exist");
			}
		}

		public static void CheckNonexistence(object o, string name)
		{
			if (null != o)
			{
				throw new InvalidOperationException(name  + " already exists");
			}
		}
		
	    /// <summary>
	    /// A call with an object argument, such as ScReader passing this, picks this overload and
	    /// its MsgCode path; a string argument picks the overload further down.
	    /// </summary>
	    public static void CheckConnection(bool c, object obj) 
	    {
			c.ThrowIfFalse(MsgCode.NoConnection);
	    }

	    public static void CheckNonconnection(bool c, object obj) 
	    {
		    // The message uses the runtime type name, e.g. "ScReader is already connected".
		    Check(!c, obj?.GetType()?.Name + " is already connected");
	    }

	    public static void CheckConnection(bool c, string name) 
	    {
	    	if (!c)
	    	{
	    		throw new InvalidOperationException(name + " is not connected");
	    	}
	    }

	    
	    public static void CheckNonconnection(bool c, string name) 
	    {
    		if (c)
    		{
    			throw new InvalidOperationException(name + " is already connected");
    		}
	    }
	    
	    public static void CheckValidIndex(int i, string name)
	    {
	    	if (!i.IsIndexValid())
	    	{
	    		throw new InvalidOperationException(String.Format("{0} Index {1} is not valid", name, i));
	    	}
	    }
	    
		public static void CheckNonnull(object o, string name)
		{
			if (null == o)
			{
				throw new InvalidOperationException(name  + " can not be null");
			}
		}
		
		public static void CheckNonempty(string s, string name)
		{
			if (string.IsNullOrEmpty(s))
			{
				throw new InvalidOperationException(name  + MustNotBeEmpty);
			}
		}
		
		public static void CheckNonempty<T>(IEnumerable<T> enumerable, string name)
		{
			if (enumerable.IsNullOrEmpty())
			{
				throw new InvalidOperationException(name  + MustNotBeEmpty);
			}
		}

		public static void CheckFileReadable(FileInfo fi)
		{
			// A null FileInfo fails here with an InvalidOperationException, before the existence
			// check.
			CheckExistence(fi, "FI");

			if (!fi.Exists)
			{
				throw new FileNotFoundException($"\"{fi.FullName}\" does not exist");
			}

			// Opening the file is the actual check, since OpenRead itself throws when the file
			// cannot be opened.
			using (var fs = fi.OpenRead())
			{
				if (!fs.CanRead)
				{
					throw new Exception($"\"{fi.FullName}\" is not readable");
				}
				fs.Close();
			}
		}
	}
}
