/*
 * Holds connection settings (host, port, Module, Vg, Code, PartSize) together with optional
 * credentials, built through a chain of constructors that each add fields to the one before.
 * Credentials come from an optional getter that is called again on every property read, and fall
 * back to values captured at construction. Constructing from an IDbConnectInfo copies its
 * credentials as well when that object also implements IDbAuthenticateInfo.
 */
using System ;
using RalvaZo . Models . Interface ;

namespace RalvaZo . Models . Data
{
	public class DbConnectInfo : IDbConnectInfo , IDbAuthenticateInfo
	{
		private readonly Func<IDbAuthenticateInfo> AuthInfoGetter ;

		public string Host { get ; }
		public int Port { get ; }
		public string Module { get ; }
		public string Vg { get ; }
		public string Code { get ; }
		public int PartSize { get ; }

		string username ;
		string password ;
		string deviceUniqueId ;

		/// <summary>
		/// A null getter, a null result or a null property falls through to the stored field.
		/// </summary>
		public string Username => AuthInfoGetter ? . Invoke ( ) ? . Username ?? username ;
		public string Password => AuthInfoGetter ? . Invoke ( ) ? . Password ?? password ;
		public string DeviceUniqueId => AuthInfoGetter ? . Invoke ( ) ? . DeviceUniqueId ?? deviceUniqueId ;

		public DbConnectInfo ( string host , int port )
		{
			Host = host ;
			Port = port ;
		}

		public DbConnectInfo ( string host , int port , string module , string vg = "" )
			: this ( host , port )
		{
			Module = module ;
			Vg = vg ;
		}

		public DbConnectInfo ( string host , int port , string module , string vg , string code , int partSize )
			: this ( host , port , module , vg )
		{
			Code = code ;
			PartSize = partSize ;
		}

		public DbConnectInfo ( string host , int port , string module , string vg , string code , int partSize , string username , string password , string deviceUniqueId )
			: this ( host , port , module , vg , code , partSize )
		{
			this . username = username ;
			this . password = password ;
			this . deviceUniqueId = deviceUniqueId ;
		}

		/// <summary>
		/// A null authInfo leaves all three credential fields null.
		/// </summary>
		public DbConnectInfo ( IDbConnectInfo connInfo , IDbAuthenticateInfo authInfo )
			: this ( connInfo . Host , connInfo . Port , connInfo . Module , connInfo . Vg , connInfo . Code , connInfo . PartSize
				  , authInfo ? . Username
				  , authInfo ? . Password
				  , authInfo ? . DeviceUniqueId
			)
		{
		}

		public DbConnectInfo ( IDbConnectInfo connInfo )
			: this ( connInfo , connInfo as IDbAuthenticateInfo )
		{
		}

		public DbConnectInfo ( IDbConnectInfo connInfo , string module , string vg = "" )
			: this ( connInfo )
		{
			// Module and Vg are set after the delegated constructor has copied them, so these
			// arguments override connInfo's values.
			Module = module ;
			Vg = vg ;
		}

		public DbConnectInfo ( IDbConnectInfo connInfo , Func < IDbAuthenticateInfo > authInfoGetter )
			: this ( connInfo )
		{
			AuthInfoGetter = authInfoGetter ;
		}
	}
}
