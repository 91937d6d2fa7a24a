/*
 * Holds a username, password and device identifier, and can turn them into one encrypted string
 * and back. The device identifier is looked up lazily from a per-instance getter, a constructor
 * value, a static event, or the physical address of the preferred network interface. GetMacAddress
 * filters and ranks the machine's network interfaces. The two static events are shared by every
 * instance and let the host replace the device id lookup and the interface ranking.
 */
using System ;
using System.Linq ;
using System.Net.NetworkInformation ;
using RalvaZo . Models . Cryptor ;
using RalvaZo . Models . Interface ;

namespace RalvaZo . Models . Data
{
	public class DbAuthenticateInfo : IDbAuthenticateInfo
	{
		public static event Func<string> DeviceUniqueIdGetting ;

		public static event Func < NetworkInterface , int > NetworkInterfaceOrdering ;

		/// <summary>
		/// Returns the chosen interface's six address bytes as hyphenated hex, such as
		/// "0A-1B-2C-3D-4E-5F", or null if no interface qualifies.
		/// </summary>
		public static string GetMacAddress ( )
		{
			var nw = NetworkInterface . GetAllNetworkInterfaces ( )
				. Where ( x => NetworkInterfaceType . Loopback != x . NetworkInterfaceType && NetworkInterfaceType . Unknown != x . NetworkInterfaceType && ( NetworkInterfaceType ) 53 != x . NetworkInterfaceType && ! x . IsReceiveOnly )
				. Where ( x =>
				{
					var addressBytes = x . GetPhysicalAddress ( ) ? . GetAddressBytes ( ) ;
					if ( addressBytes != null && ( 6 == addressBytes . Length ) )
					{
						// Six-byte addresses that begin with 0 or 2 and are zero after that are
						// rejected.
						if ( 0 == addressBytes [ 0 ] || 2 == addressBytes [ 0 ] )
						{
							if ( addressBytes . Skip ( 1 ) . All ( y => 0 == y ) )
							{
								return false ;
							}
						}
						return true ;
					}
					return false ;
				} )
				. OrderByDescending ( x =>
				{
					if ( NetworkInterfaceOrdering != null )
					{
						return NetworkInterfaceOrdering ( x ) ;
					}

					// Default ranking: an interface description without NPCAP adds 2, without
					// VIRTUAL adds 2 and without USB adds 1, so a plain adapter scores 5 and a
					// "USB Ethernet" one scores 4; ties keep the system's enumeration order.
					int weight = 0 ;
					string description = x . Description . ToUpper ( ) ;

					if ( ! description . Contains ( "NPCAP" ) )
					{
						weight += 2 ;
					}

					if ( ! description . Contains ( "VIRTUAL" ) )
					{
						weight += 2 ;
					}

					if ( ! description . Contains ( "USB" ) )
					{
						weight += 1 ;
					}

					return weight ;
				} )
				. ToArray ( )
				. FirstOrDefault ( ) ;
			var bys = nw ? . GetPhysicalAddress ( ) ? . GetAddressBytes ( ) ;
			if ( bys == null )
			{
				return null ;
			}
			return BitConverter . ToString ( bys ) ;
		}

		readonly Func<string> deviceUniqueIdGetter ;

		public string Username { get ; }
		public string Password { get ; }

		string deviceUniqueId ;
		string deviceUniqueId1 ;
		public string DeviceUniqueId
		{
			get
			{
				// Precedence is the per-instance getter, then the constructor value, then the
				// static event, then the interface address; only a non-null result is cached, so a
				// null answer is looked up again on the next read.
				return deviceUniqueId1 ?? ( deviceUniqueId1 = ( deviceUniqueIdGetter != null ? deviceUniqueIdGetter ( ) : null ) ?? deviceUniqueId ?? DeviceUniqueIdGetting ? . Invoke ( ) ?? GetMacAddress ( ) ) ;
			}
		}

		public DbAuthenticateInfo ( string username , string password )
		{
			Username = username ;
			Password = password ;
		}

		public DbAuthenticateInfo ( string username , string password , string deviceUniqueId )
			: this ( username , password )
		{
			this . deviceUniqueId = deviceUniqueId ;
		}

		public DbAuthenticateInfo ( string username , string password , Func < string > deviceUniqueIdGetter )
			: this ( username , password , null as string )
		{
			this . deviceUniqueIdGetter = deviceUniqueIdGetter ;
		}

		const string cPwHash = "<ENCRYPTION_KEY>" ;

		public override string ToString ( )
		{
			// Fields are joined with character 127 before encryption, and Parse splits on the same
			// character and expects at least three parts.
			string src = string . Join ( ( char ) 127 + "" , new [ ] { Username , Password , DeviceUniqueId , } ) ;
			return NordazaCryptor . Encrypt ( src , cPwHash ) ;
		}

		public static DbAuthenticateInfo Parse ( string authInfos )
		{
			string [ ] parts = NordazaCryptor . Decrypt ( authInfos , cPwHash ) . Split ( ( char ) 127 ) ;
			return new DbAuthenticateInfo ( parts [ 0 ] , parts [ 1 ] , parts [ 2 ] ) ;
		}
	}
}
