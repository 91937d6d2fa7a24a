using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using RalvaZo.Models.Data;
using RalvaZo.Models.Database;
using RalvaZo.Models.Diagnostics;
using RalvaZo.Models.Items;
using RalvaZo.Models.Platform;
using RalvaZo.Models.Status;
using RalvaZo.Models.Utils;

namespace RalvaZo.Models.DbUsage
{
	/// <summary>
	/// Extend the base functions for Nordaza
	/// </summary>
	public sealed class GarneNoDbUsage : ClientDbUsage
	{
		public string LastMountedVg;

		static string EscapeQuotes(string s)
		{
			return s?.Replace("\"", "\"\"");
		}

		//User Management
		/// <summary>
		/// fetch the most up ti date WGBL data based on the laest changed VG beginning by startIndex
		/// please be aware the any write operation to the server will trigger the update, thus invoke this
		/// function after the selective write operation
		/// </summary>
		/// <param name="startIndex">the start VG</param>
		/// <param name="stopIndex">the stop VG</param>
		/// <param name="max">the max elements in each VG</param>
		/// <returns></returns>
		public string[] ExecuteWGBL(int startIndex, int stopIndex, int max)
		{
			return Ex.Try(() =>
			{
				if(max<1)
					return StringUtil.EmptyStringArray;

				if(startIndex>stopIndex)
				{
					stopIndex=FetchWGBLIndexStop(startIndex);
					if(startIndex>stopIndex)
						return StringUtil.EmptyStringArray;
				}
				Trace.WriteLine($"ExecuteWGBL {startIndex}~{stopIndex}-{max}");
				return Execute(
				   string.Format(
					  //write loop
					  "F i={0}:1:{1} F j=1:1:{2} W $G({3}(i,j)),{4}"
					  //mumps' set variables
					  , startIndex, stopIndex, max, "@%WGBL@", Mumps.cQuotSplitterString
				   )
					, false)
				.TrimSplit('\u007F');
			}
			, StringUtil.EmptyStringArray);
		}

		/// <summary>
		/// get latest VG
		/// </summary>
		/// <returns>latest VG</returns>
		public int FetchWGBLIndexStop(int startIndex)
		{
			return
				Execute(Mumps.Instance.CmdGetDataEndIndex("@%WGBL@", startIndex), false)
				.ParseId(startIndex) - 1;
		}

		//QCC
		public string[] FetchQccDatas(string func, int beg, int stop, string dn = null)
		{
			return Ex.Try(() =>
			{
				if(stop<beg)
					return StringUtil.EmptyStringArray;
				if(string.IsNullOrEmpty(dn))
					dn="%DN";
				var cmd=
					string.Format(
						//write loop
						"N i F i={0}:1:{1} W $${2}^QCC({3},i),{4}"
						//mumps' set variables
						, beg, stop, func, dn, Mumps.cQuotSplitterString
					);
				var dsa=Execute(cmd, false).TrimSplit('\u007F');
				if(dsa.Length!=stop-beg+1)
					return StringUtil.EmptyStringArray;
				return dsa;

			}, StringUtil.EmptyStringArray);
		}

		/// <summary>
		/// fetch the edit of dn from stop to beg.
		/// don't specify any paramter to fetch all edits
		/// specify the number you are care about
		/// </summary>
		/// <param name="dn">the specialized datasheet that is used, empty to retrieve edit with %DN</param>
		/// <param name="stop">latest/max edit index</param>
		/// <param name="beg">oldest edit index</param>
		/// <returns>edits from beg to stop of dn</returns>
		public string[] FetchEdits(string dn=null,int stop=0,int beg=1)
		{
			return Ex.Try(()=>
			{
				if(stop<beg)
				{
					var s=W("$$MAX^QCC("+dn+")").TrimSplit('§', false);
					if(s.Length!=0)
					{
						var number=(int?)s[0].ParseNumber();
						if(number>0)
							return FetchEdits(dn, number.Value);
					}
					return StringUtil.EmptyStringArray;
				}
				return FetchQccDatas("EDIT", beg, stop, dn);
			}, StringUtil.EmptyStringArray);
		}

		/// <summary>
		/// fetch the modu of dn from stop to beg.
		/// </summary>
		/// <param name="dn">the specialized datasheet that is used, empty to retrieve edit with %DN</param>
		/// <param name="stop">stop index</param>
		/// <param name="beg">beg index</param>
		/// <returns>modu from beg to stop of dn</returns>
		public string[] FetchModus(int beg, int stop, string dn)
		{
			return FetchQccDatas("MODU", beg, stop, dn);
		}

		/// <summary>
		/// fetch the indi of dn from stop to beg.
		/// </summary>
		/// <param name="dn">the specialized datasheet that is used, empty to retrieve edit with %DN</param>
		/// <param name="stop">stop index</param>
		/// <param name="beg">beg index</param>
		/// <returns>indis from beg to stop of dn</returns>
		public string[] FetchIndis(int beg, int stop, string dn)
		{
			return FetchQccDatas("INDI", beg, stop, dn);
		}


		//Desktop
		public bool HasUcis()
		{
			return !"0".Equals(W("$D(^MV(\"MP\"))"));
		}

		public List<DesktopBaseItem> FetchDesktopItems()
		{
			var dbis=new List<DesktopBaseItem>();
			if(DoesNotHaveUser())
				return dbis;
			var pre="\"DESKTOP\",\""+EscapeQuotes(User)+"\",\"ICONS\"";
			var lastId=(int)Execute("W $O(^Z("+pre+",\"\"),-1)", false)
				.ParseNumber().GetValueOrDefault();
			if(lastId<1)
				return dbis;
			var dsa=Execute(
				string.Format(
					"F i=1:1:{0}"+
					"  W "+string.Join(
						","+Mumps.cQuotSplitterString+",",
						DesktopBaseItem.Fields
							.Select(x=>"$G(^Z("+pre+",i,\""+x+"\"))"))+
				"," + Mumps.cQuotSplitterString
				, lastId
			), false).TrimSplit('\u007F');
			if(dsa.Length!=lastId*DesktopBaseItem.Fields.Length)
				return dbis;
			var dsl=new List<string>(dsa);
			var dsll=new List<List<string>>();
			var exes=new string[lastId];
			for(int i = 0; i<lastId; i++)
			{
				var range=dsl.GetRange(i*DesktopBaseItem.Fields.Length, DesktopBaseItem.Fields.Length);
				exes[i]=string.IsNullOrEmpty(range[0])?"\"\"":"$$GETMNUPI^QCC(\""+EscapeQuotes(range[0])+"\")";
				dsll.Add(range);
			}
			dsa=Execute(exes.Select(x => "W "+x),
				false//do not record query string slow down the progress
				);
			if(dsa.Length!=lastId)
			{
				if(IsDbConnected)
					throw MsgCodeExt.TryGetException(MsgCode.DebugFoundBug);
				throw MsgCodeExt.TryGetException(MsgCode.NoConnection);
			}
			for(int i = 0; i<lastId; i++)
			{
				var range=dsll[i];
				range.Insert(0, "-1");
				dbis.Add(new DesktopBaseItem(range.ToArray(), dsa[i]));
			}
			return dbis;
		}

		public List<DesktopBaseItem> NewDesktopItemList()
		{
			return new List<DesktopBaseItem>();
		}

		public void SaveDesktopItem(DesktopBaseItem dis, string defpos="", string defPre="")
		{
			if(DoesNotHaveUser()) return;
			if(dis==null) return;
			if(dis.Name==""&&dis.Memo=="") return;
			string pos, query;
			var pos_="";
			if(defPre!="")
				pos_=defPre;
			else
				pos_="\"DESKTOP\",\""+EscapeQuotes(User)+"\",\"ICONS\"";
			if(defpos!="")
				pos=defpos;
			else
			{
				query="S X=\"\"  W $O(^Z("+pos_+",X),-1)";
				pos=Execute(query, false);
				if(pos!="")
				{
					query="^Z("+pos_+",I,";
					query="F I=1:1:"+pos+"  I "+query+"\"MEMO\")=\""+EscapeQuotes(dis.Memo)+"\"  W I";
					var last=pos;
					pos=Execute(query, false);
					if(pos=="")
						pos=((int)last.ParseNumber().GetValueOrDefault()+1).ToString();
				}
				else
					pos="1";
			}
			if(pos=="") return;
			query="S ^Z("+pos_+","+pos;
			var commands=new List<string>();
			commands.Add(query+",\""+DesktopBaseItem.Fields[(int)DesktopBaseItem.FieldIndex.Memo]+"\")=\""+EscapeQuotes(dis.Memo)+"\"");
			commands.Add(query+",\""+DesktopBaseItem.Fields[(int)DesktopBaseItem.FieldIndex.Name]+"\")=\""+dis.Name.ReplaceQuotationMarks()+"\"");
			commands.Add(query+",\""+DesktopBaseItem.Fields[(int)DesktopBaseItem.FieldIndex.IimageNumber]+"\")=\""+(dis.IimageNumber+1)+"\"");
			commands.Add(query+",\""+DesktopBaseItem.Fields[(int)DesktopBaseItem.FieldIndex.Para]+"\")=\""+EscapeQuotes($"{dis.Para}")+"\"");
			commands.Add(query+",\""+DesktopBaseItem.Fields[(int)DesktopBaseItem.FieldIndex.X]+"\")=\""+dis.X.ToString(System.Globalization.CultureInfo.InvariantCulture)+"\"");
			commands.Add(query+",\""+DesktopBaseItem.Fields[(int)DesktopBaseItem.FieldIndex.Y]+"\")=\""+dis.Y.ToString(System.Globalization.CultureInfo.InvariantCulture)+"\"");
			Execute(commands, false);
		}

		public void SaveDesktopItems(List<DesktopBaseItem> dis)
		{
			if(DoesNotHaveUser()) return;
			var pos="\"DESKTOP\",\""+EscapeQuotes(User)+"\",\"ICONS\"";
			var query="K ^Z("+pos+")";
			Execute(query, false);
			if(dis.Count<=0) return;
			var n=dis.Count;
			for(var i=0; i<n; i++)
				if(dis[i]!=null)
					SaveDesktopItem(dis[i], (i+1).ToString(), pos);
		}

		public string[] FetchUserHistory(int maxCount=-1)
		{
			if(DoesNotHaveUser()) return StringUtil.EmptyStringArray;
			var query=Mumps.Instance.CmdGetDatas("^Z", 0, maxCount-1, new object[] { "MEMOHIST", "%USER" });
			return Execute(query, false).TrimSplit('\u007F');
		}

		public void SaveUserHistory(string[] hisa)
		{
			if(hisa==null||hisa.Length<1) return;
			if(DoesNotHaveUser()) return;
			var i=0;
			var queries=hisa
				 .Where(x => !string.IsNullOrEmpty(x))
				 .Select(x => x.Replace("\"", "'"))
				 .Select(x=>string.Format("^Z(\"MEMOHIST\",%USER,{0})=\"{1}\"", i++, x))
				 .ToList();
			if(queries.Count<1) return;
			Execute(queries.Select(x => "S "+x), false);
		}

		string[] GetDesktopStyleGlobalIndexVars(DesktopInfo.DesktopStyleTarget target)
		{
			switch(target)
			{
				case DesktopInfo.DesktopStyleTarget.None:
					return null;
				case DesktopInfo.DesktopStyleTarget.AllClient:
					return new string[] { };
				case DesktopInfo.DesktopStyleTarget.CurrentClient:
					return new string[] { "%MI" };
				case DesktopInfo.DesktopStyleTarget.CurrentUci:
					return new string[] { "%HOME" };
				case DesktopInfo.DesktopStyleTarget.CurrentClientInCurrentUci:
					return new string[] { "%HOME", "%MI" };
				default:
					throw MsgCodeExt.TryGetException(MsgCode.NotFound, target.GetType().FullName+$"({target})");
			}
		}

		List<string> GetDesktopStyleGlobalConditions(DesktopInfo.DesktopStyleTarget target)
		{
			var dsa=GetDesktopStyleGlobalIndexVars(target).ToList();
			dsa.Insert(0, "%USER");
			dsa.Insert(0, "%SYS");
			return dsa
				.Select(y => "($G("+y+")'=\"\")")
				.ToList();
		}

		string GetDesktopStyleGlobalIndexName(DesktopInfo.DesktopStyleTarget target)
		{
			switch(target)
			{
				case DesktopInfo.DesktopStyleTarget.CurrentClient:
					return "MANDANT";
				case DesktopInfo.DesktopStyleTarget.CurrentUci:
					return "UCI";
				case DesktopInfo.DesktopStyleTarget.CurrentClientInCurrentUci:
					return "UCI_MANDANT";
				default:
					return string.Empty;
			}
		}

		string GetDesktopStyleGlobalIndexs(DesktopInfo.DesktopStyleTarget target)
		{
			return GetDesktopStyleGlobalIndexName(target)
				.PrependIfNotNullOrEmpty("\"")
				.AppendIfNotNullOrEmpty("\"")+
			string.Join(",", GetDesktopStyleGlobalIndexVars(target))
				.PrependIfNotNullOrEmpty(",");
		}

		string GetDesktopStyleGlobal(
			DesktopInfo.DesktopStyleTarget target,
			string postfix=null,
			bool needIndexVars=true)
		{
			if(target==DesktopInfo.DesktopStyleTarget.None)
				return null;
			return
			  "^[%SYS]"
			 +"Z(\"DESKTOP\",%USER"
			 +(needIndexVars
				? GetDesktopStyleGlobalIndexs(target)
				: GetDesktopStyleGlobalIndexName(target).PrependIfNotNullOrEmpty("\"").AppendIfNotNullOrEmpty("\"")
				).PrependIfNotNullOrEmpty(",")
			 +postfix.PrependIfNotNullOrEmpty(",")+")";
		}

		public DesktopInfo.DesktopStyleTarget[] FetchDesktopStyleTargets()
		{
			return
				Enum.GetValues(typeof(DesktopInfo.DesktopStyleTarget))
					.Cast<DesktopInfo.DesktopStyleTarget>()
					.Where(x => (uint)x > 0)
					.ToArray()
					.Select(
						x =>
						{
							var dsl=GetDesktopStyleGlobalConditions(x);
							dsl.Add("($D("+GetDesktopStyleGlobal(x)+"))");
							return $"{string.Join(" ", dsl.Select(y => "I "+y))} W {(int)x}";
						}
					)
					.Select(x => Execute(x, false))
					.Where(x => !string.IsNullOrEmpty(x))
					.Select(x => x.ToNumber())
					.Where(x => x.HasValue)
					.Select(x => (DesktopInfo.DesktopStyleTarget)x.Value)
					.ToArray()
			;
		}

		/// <summary>
		/// fetch current target with the max value
		/// </summary>
		/// <returns>the most specialized setting</returns>
		DesktopInfo.DesktopStyleTarget FetchDesktopStyleTarget()
		{
			var ds=FetchDesktopStyleTargets();
			return 1>ds.Length
				? DesktopInfo.DesktopStyleTarget.None
				: (DesktopInfo.DesktopStyleTarget)ds.Select(x => (int)x).Max();
		}

		public DesktopInfo FetchDesktopInfo(DesktopInfo.DesktopStyleTarget target)
		{
			if(target==DesktopInfo.DesktopStyleTarget.None)
			{
				target=FetchDesktopStyleTarget();
				if(target==DesktopInfo.DesktopStyleTarget.None)
				{
					return null;
				}
			}
			var ds=FetchDesktopStyleTargets();
			if(!ds.Contains(target))
			{
				return null;
			}
			var commands=DesktopInfo.DesktopInfoNames
						   .Select(
							  x => "W $G(" +GetDesktopStyleGlobal(target,"\""+x+"\"")
							 +")")
						   .ToList();
			return
				new DesktopInfo(Execute(commands, false))
				{
					Target=target
				};
		}

		public void StoreDesktopInfo(DesktopInfo di)
		{
			if(di==null)
				return;
			var ds=di.Target;
			var cmd=
				"S "+
				string.Join(
					",",
					DesktopInfo.DesktopInfoNames.Select(
						(x, i) =>
							GetDesktopStyleGlobal(ds,"\""+x+"\"")
							+"=\""+EscapeQuotes($"{di[i]}")+"\""
					)
				);
			Execute(cmd, false);
		}

		string GetCmdRemoveDesktopInfo(DesktopInfo.DesktopStyleTarget target)
		{
			return "K "+GetDesktopStyleGlobal(target);
		}

		public void RemoveDesktopInfo(DesktopInfo.DesktopStyleTarget target)
		{
			Execute(GetCmdRemoveDesktopInfo(target), false);
		}

		public string GetCmdRemoveAllDesktopInfo(DesktopInfo.DesktopStyleTarget target)
		{
			var postConditions="($G(%SYS)'=\"\")&($G(%USER)'=\"\")";
			if(target==DesktopInfo.DesktopStyleTarget.AllClient)
				return
					"K:"+postConditions+" "+string.Join(
						",",
						DesktopInfo.DesktopInfoNames.Select(
							(x, i) =>
								GetDesktopStyleGlobal(target,"\""+x+"\"",false)
						)
					);
			return "K:"+postConditions+" "+GetDesktopStyleGlobal(target, null, false);
		}

		public void RemoveAllDesktopInfo(DesktopInfo.DesktopStyleTarget target)
		{
			Execute(GetCmdRemoveAllDesktopInfo(target), false);
		}

		//global variable

		/// <summary>
		/// deprecated, no longer needed
		/// </summary>
		/// <returns></returns>
		[Obsolete("deprecated, no longer needed")]
		public string FetchWj()
		{
			return G("%WJ");
		}

		/// <summary>
		/// deprecated, no longer needed
		/// </summary>
		/// <returns></returns>
		[Obsolete("deprecated, no longer needed")]
		public string FetchMi()
		{
			return G("%MI");
		}

		public string FetchUci()
		{
			return G("%HOME");
		}

		/// <summary>
		/// deprecated, no longer needed
		/// </summary>
		/// <returns></returns>
		[Obsolete("deprecated, no longer needed")]
		public bool DoesNotHaveMi()
		{
			return string.IsNullOrEmpty(FetchMi());
		}

		/// <summary>
		/// deprecated, no longer needed
		/// </summary>
		/// <returns></returns>
		[Obsolete("deprecated, no longer needed")]
		public bool HasMi()
		{
			return !DoesNotHaveMi();
		}

		/// <summary>
		/// deprecated, use base.UserId instead
		/// </summary>
		/// <returns></returns>
		[Obsolete("deprecated, use base.UserId instead")]
		public string User { get; private set; }

		/// <summary>
		/// fetch user and store as this user
		/// </summary>
		/// <returns>the user id</returns>
		public string FetchUser()
		{
			User=G("%USER");
			return User;
		}

		/// <summary>
		/// whether the existing %USER variable value is an existing user
		/// </summary>
		/// <returns>
		/// return whether %USER is an existing user
		/// </returns>
		public bool DoesNotHaveUser()
		{
			return string.IsNullOrEmpty(FetchUser());
		}

		/// <summary>
		/// whether the existing %USER variable value is an existing user
		/// </summary>
		/// <returns>
		/// return whether %USER is an existing user
		/// </returns>
		public bool HasUser()
		{
			return !DoesNotHaveUser();
		}

		/// <summary>
		/// whether the user contains letters, whether is LDAP user
		/// </summary>
		/// <returns>
		/// return whether the user contains letter
		/// </returns>
		public bool HasUserIdLetter()
		{
			return FetchUser().ToCharArray().ToList().Where(x => char.IsLetter(x)).Count()>0;
		}

		public string[] FetchMenus()
		{
			var s=Execute(RalvaZo.Models.Database.Mumps.Instance.CmdFetchFuncDatas("$$MENUNEXT^QCC", "$P(V,\" \",1)"), false);
			return s.TrimSplit('\u007F');
		}

		//Menu
		public string[] FetchMemoParas(string memo)
		{
			if(string.IsNullOrEmpty(memo)) return StringUtil.EmptyStringArray;
			return W("$$MENUINFO^QCC(\""+EscapeQuotes(memo)+"\")").TrimSplit('§', false);
		}

		//EXTRAS
		public bool StoreExtraSettings(string key, string value)
		{
			if(string.IsNullOrEmpty(key)) return false;
			if(DoesNotHaveUser()) return false;
			S("^[%SYS]EXTRAS(\""+EscapeQuotes(User)+"\",\""+EscapeQuotes(key)+"\")", value);
			return true;
		}

		public string FetchExtraSettings(string key)
		{
			if(string.IsNullOrEmpty(key)) return string.Empty;
			if(DoesNotHaveUser()) return string.Empty;
			return Execute("W $G(^[%SYS]EXTRAS(\""+EscapeQuotes(User)+"\",\""+EscapeQuotes(key)+"\"))", false);
		}

		//Language
		public string FetchLanguage()
		{
			return G("%LAN");
		}

		public char? FetchLangChar()
		{
			return FetchLanguage().UseIfNullOrEmpty()?[0];
		}

		public string FetchISOLangaugeName2()
		{
			var c=FetchLangChar();
			if(c != null)
			{
				var d=new Dictionary<char, string>()
							 {
								{'D', "de"},
								{'E', "en"},
								{'F', "fr"},
								{'P', "pl"},
								{'C', "cs"},
								{'T', "tr"},
							 };
				if(d.ContainsKey(c.Value))
					return d[c.Value];
			}
			return string.Empty;
		}

		public int TryFetchLanguageId()
		{
			return Ex.Try(() => Convert.ToInt32(QueryDb("W $$GETLANNU^QCC()")), -2);
		}

		
		/// <summary>
		///fetch the menu groups, put Alle always to the first and Favoriten always to the second
		/// </summary>
		/// <param name="lang">language pattern char, empty to use D as default</param>
		/// <returns>the availible groups(all, favorites, others)</returns>
		public List<MenuGroupItem> FetchMenuGroups(string lang=null)
		{
			if(string.IsNullOrEmpty(lang))
				lang=FetchLanguage();
			if(string.IsNullOrEmpty(lang))
				lang="D";
			var dsa=Execute(Mumps.Instance.CmdGetDatas("^QME", 1, -1, new object[] { "GROUP", lang }), false).TrimSplit('\u007F');
			var dsl=new List<MenuGroupItem>();
			dsl.Add(new MenuGroupItem(0,"Alle"));
			for(int i = 0; i<dsa.Length; i++)
			{
				dsl.Add(new MenuGroupItem(i+1, dsa[i]));
			}
			if(dsl.FirstOrDefault(x => x.Id==1) is null)
				dsl.Add(new MenuGroupItem(1, "Favoriten"));
			return
				dsl;
		}

		/// <summary>
		/// fetch the groupids with indexs
		/// </summary>
		/// <param name="indexs"></param>
		/// <returns>the groupids that directory containing each index</returns>
		public Dictionary<string, List<int>> FetchMenuGroupIds(string[] indexs)
		{
			NordazaChecker.CheckNonempty(indexs, nameof(indexs));
			var rslt=new Dictionary<string, List<int>>();
			var queries=indexs.Select(x => $"W $G(^QME(\"ME\",999,{x}))").ToArray();
			var dsa=Execute(queries, false);
			var fas=FetchClassificationFav(indexs);
			for(int i = 0; i<dsa.Length; i++)
			{
				var groupIds=new List<int>();
				var ds=dsa[i].TrimSplit('§', false);
				if(ds.Length>6
				   &&!string.IsNullOrEmpty(ds[6])
				   )
					foreach(var item in ds[6].Split(','))
					{
						if(int.TryParse(item, out int tmp))
							groupIds.Add(tmp);
					}
				groupIds.Remove(1);
				if(fas.Contains(indexs[i])) groupIds.Add(1);
				rslt.Add(indexs[i], groupIds);
			}
			return rslt;
		}

		public void SaveClassificationFav(List<string> indexs, bool isAdd=true)
		{
			if(indexs==null) return;
			indexs.RemoveAll(x => string.IsNullOrEmpty(x));
			if(indexs.Count<1) return;
			List<string> saveCommands=new List<string>();
			foreach(var item in indexs)
			{
				var p="^Z(\"ME\",%USER,\""+EscapeQuotes(item)+"\")";
				if(isAdd)
					saveCommands.Add("S "+p+"=1");
				else
				{
					saveCommands.Add("K:$D("+p+")=1 "+p);
					saveCommands.Add("S:$D("+p+")=11 "+p+"=\"\"");
				}
			}
			Execute(saveCommands, false);
		}

		/// <summary>
		///fetch the startfield for each index
		/// </summary>
		/// <param name="indexs"></param>
		/// <returns>string[] contains index that are in favoriten or empty string for no fav of the index</returns>
		public string[] FetchClassificationFav(string[] indexs)
		{
			NordazaChecker.CheckNonempty(indexs, nameof(indexs));
			var queries=indexs.Select(x => $"W $G(^Z(\"ME\",%USER,\"{EscapeQuotes(x)}\"))").ToArray();
			var dsa=Execute(queries, false);
			for(int i = 0; i<dsa.Length; i++)
			{
				if(!string.IsNullOrEmpty(dsa[i]))
					dsa[i]=indexs[i];
			}
			return dsa;
		}

		/// <summary>
		///fetch the memo with desired fkey
		/// </summary>
		/// <param name="dn">datasheet number to specify which datasheet is focused</param>
		/// <param name="col">datasheet column number of desired fkey</param>
		/// <param name="row">datasheet row number of desired fkey</param>
		/// <returns>the memo</returns>
		public MdiFKey FetchMdiFkey(string dn, string row, string col)
		{
			var commands="N T ";
			var keys=new string[] { "SZ", "S"+col, "Z"+row };
			foreach(var item in keys)
			{
				commands=commands+"S T=$G(^QM("+dn+",0,\"FKT\",\""+EscapeQuotes(item)+"\")) W:T'=\"\" T Q:T'=\"\"  ";
			}
			return new MdiFKey(Execute(commands, false));
		}

		/// <summary>
		///customized split string to prevent collision of content and delimiters
		/// under normal circumstances,the '\u007F' will cause inconvenience
		/// A conversion is done for the transmission between client and server
		/// </summary>
		/// <param name="s">encoded and splited by '\uFF' string to be decoded</param>
		/// <param name="trimEndSplitter">whether to remove the last empty element if the last char of s is '\uFF'</param>
		/// <param name="trimStartSplitter">whether to remove the first empty element if the first char of s is '\uFF'</param>
		/// <returns>the decoded string array</returns>
		public string[] TrimSplitWith0XFF(string s , bool trimEndSplitter=true , bool trimStartSplitter=false)
		{
			var q=this.GetDbEncodingChar(0xff);
			return s.TrimSplit(q,trimEndSplitter,trimStartSplitter);
		}

		/// <summary>
		///fetch the fkeys of the datasheet
		/// </summary>
		/// <param name="dn">datasheet number to specify which datasheet is focused</param>
		/// <returns>the fkeys</returns>
		public List<MdiFKey> FetchMdiFKeys(string dn)
		{
			return TrimSplitWith0XFF(
				W($"$$GETKEYS^QCC({dn})"), false
			).Select((x,i)=>new MdiFKey(i,x)).ToList();
		}

		public List<MdiFKeyInfo> FetchMdiFKeyInfos()
		{
			return Execute(Mumps.Instance.CmdFetchDatas(
				"%FUNK(Q)",
				FetchDataMode.Both,
				false
			),false).TrimSplit('\u001b').Select(x=>new MdiFKeyInfo(x.Split('\u007f'))).ToList();
		}

		public string[] FetchTableHeaders(string name)
		{
			var t1="^QM(\""+EscapeQuotes(name)+"\",0,\"KARTEI\",";
			var t2="^ZM(\""+EscapeQuotes(name)+"\",0,\"KARTEI\",";
			var t3="%WIN(\"KARTEI\",\""+EscapeQuotes(name)+"\",";
			var t4=")";
			//exp->execute->trim->split->trim->join/assign
			return(
				 Execute(
					  "N T F i=1:1  Q:$G("+t1+"i"+t4+")=\"\"  S T=$P("+t1+"i"+t4+","+Mumps.cQuotSplitterUnit+",1) "
									+"W:$D("+t2+"T"+t4+")'=$D("+t3+"T"+t4+")'=1 T W "+Mumps.cQuotSplitterString, false)
				 ).TrimSplit('\u007F');
		}

		public string FetchKartei(string dn,int pieceIndex=-1)
		{
			dn=dn.Split('§').ElementAt(0);
			var s="$G(^QM(\""+EscapeQuotes(dn)+"\",0,\"KARTEI\"))";
			s=W(pieceIndex>0?$"$P({s},%DL,{pieceIndex})":s);
			return s;
		}

		public List<PrintInfo> FetchPrinterOptions()
		{
			var p="$$PRINTER^QCC";
			var qq='\u007F';
			var dsa=Execute(Mumps.Instance.CmdFetchFuncDatas(p,null,qq),false).TrimSplit(qq);
			var pis=new List<PrintInfo>();
			foreach(var item in dsa)
			{
				pis.Add(new PrintInfo(item));
			}
			return pis;
		}

		/// <summary>
		/// the backend source generation number (Generationsnummer)
		/// </summary>
		/// <returns></returns>
		public string FetchAppGeneration()
		{
			return G("^QSYS(\"GENERATION\")");
		}

		/// <summary>
		/// the backend source version number (Versionsnummer)
		/// </summary>
		/// <returns></returns>
		public string FetchAppVersion()
		{
			return G("^QSYS(\"REL\")");
		}

		public string FetchAppGenerationAndVersion()
		{
			var ds=FetchAppGeneration();
			return (string.IsNullOrEmpty(ds) ? string.Empty : ds+".")+FetchAppVersion();
		}


		/// <summary>
		///fetch MdiGroupDropDownBtInfo per groupId and uci
		/// </summary>
		/// <param name="groupId"></param>
		/// <param name="uci">an uci only applicable for client</param>
		/// <returns></returns>
		public MdiGroupDropDownBtInfo FetchMdiGroupDropDownBtInfo(int groupId,string uci)
		{
			var infos=FetchMdiGroupDropDownBtInfos(new int[] {groupId},uci);
			return infos.Count==1?infos[0]:new MdiGroupDropDownBtInfo(groupId);
		}

		/// <summary>
		///fetch MdiGroupDropDownBtInfo per groupId and uci
		/// </summary>
		/// <param name="groupIds"></param>
		/// <param name="uci">an uci only applicable for client</param>
		/// <returns>MdiGroupDropDownBtInfo list with same size as groupsIds. any MdiGroupDropDownBtInfo could be in an invalid state.
		/// if argument is invalid or null, an empty list will be returned.</returns>
		public List<MdiGroupDropDownBtInfo> FetchMdiGroupDropDownBtInfos(int[] groupIds,string uci)
		{
			var infos=new List<MdiGroupDropDownBtInfo>();
			if(groupIds is null||groupIds.Length<1)
				return infos;
			var lang=FetchLanguage();
			if(string.IsNullOrEmpty(lang))
				lang="D";
			lang=EscapeQuotes(lang);
			var qa="QQV".Equals(uci)?"Q":"A";
			var queries=groupIds.Select(
				x => $"W $G(^QSYS(\"FET\",\"{qa}\",{x},\"{lang}\"))"
						 +$",{Mumps.cQuotSplitterString}"
						 +$",$G(^QSYS(\"FET\",\"{qa}\",{x}))"
			).ToList();
			var dsa=Execute(queries, false);
			if(dsa.Length!=queries.Count) return infos;
			for(int i = 0; i<dsa.Length; i++)
			{
				var ds=dsa[i].Split('\u007f');
				var item=new MdiGroupDropDownBtInfo(groupIds[i]);
				item.Name=ds[0];
				item.ImageId=(int)ds[1].ParseNumber().GetValueOrDefault(-2);
				infos.Add(item);
			}
			return infos;
		}

		/// <summary>
		/// unmount VG argument
		/// </summary>
		/// <param name="vg">argument for $$UNMOUNT^%MSV()</param>
		/// <returns></returns>
		public string FetchUnmountMsvVg(string vg)
		{
			return W($"$$UNMOUNT^%msv(\"{EscapeQuotes(vg)}\")");
		}

		/// <summary>
		/// unmount LastMountedVg if it is not null
		/// </summary>
		/// <returns>return unmount result Vg</returns>
		public string FetchUnmountMsvVg()
		{
			var vg=LastMountedVg;
			if(string.IsNullOrEmpty(vg)) return string.Empty;
			return FetchUnmountMsvVg(vg);
		}

		/// <summary>
		/// user group indication (Nutzergruppen-Kennung)
		/// </summary>
		/// <returns></returns>
		public string FetchUserGroup()
		{
			return G("%BG").Trim();
		}

		/// <summary>
		/// whether current user group is developer nutzergruppe (999)
		/// </summary>
		/// <returns></returns>
		public bool IsUserGroup999()
		{
			return "999".Equals(FetchUserGroup());
		}

		/// <summary>
		/// The root path of icon sets(Icon-Vorgabe)
		/// </summary>
		/// <returns></returns>
		public string FetchImageSetPath()
		{
			return G("^QSYS(\"THEME\",\"ICONSET\")");
		}

		public void SaveImageSetPath(string path)
		{
			S("^QSYS(\"THEME\",\"ICONSET\")",path);
		}

		public List<ImageDescription> FetchImageSetDescriptions()
		{
			var dss=Execute(
				$"F i=1:1  S T=$G(^QSYS(\"THEME\",\"ICONSET\",i)) Q:T=\"\"  W T,{Mumps.cQuotSplitterString}"
				,false
			)
			.TrimSplit('\u007F');
			var dss1=new List<ImageDescription>();
			for(int i=0;i<dss.Length;i++)
			{
				dss1.Add(new ImageDescription(i,dss[i]));
			}
			return dss1;
		}

		public void SaveImageSetDescriptions(List<ImageDescription> descriptions)
		{
			var dis=descriptions.Where(x=>x.HasNameChanged);
			if(dis.Count()<1)
				return;
			var  exes=dis.Select(
				x=> $"S ^QSYS(\"THEME\",\"ICONSET\",{ x.rIndex+ 1 })=\"{ x.Name?.Replace("\"", "\"\"")}\""
			);
			Execute(exes,false);
		}

		public List<MutableKeyValuePair<string, string>> FetchThemeColors(string[] names)
		{
			var queries=names.Select(x=>$"W $G(^QSYS(\"THEME\",\"COLOR\",\"{EscapeQuotes(x)}\"))" ).ToArray();
			var dss=Execute(queries,false);
			var dsl=new List<MutableKeyValuePair<string, string>>();
			for(int i=0;i<names.Length;i++)
			{
				dsl.Add(new MutableKeyValuePair<string,string>(names[i],dss[i]));
			}
			return dsl;
		}

		public string[] SaveThemeColors(IEnumerable<MutableKeyValuePair<string,string>> colorPairs)
		{
			return Execute(
				colorPairs.Select(x=>$"S ^QSYS(\"THEME\",\"COLOR\",\"{EscapeQuotes(x.Key)}\")=\"{x.Value?.Replace("\"", "\"\"")}\"")
				,false
			);
		}

		//Promotion
		public bool Are3ButtonsInvisible(string dn)
		{
			return "N".Equals(G("^QM("+dn+",0,9)"));
		}

		//TextBox
		public string FetchTextBoxVariable(string tablename, bool isRtf , ref int line1Pos , ref int line2Pos)
		{
			if(string.IsNullOrEmpty(tablename)) return string.Empty;
			tablename+="(Q)";
			var txt=Execute(Mumps.Instance.CmdFetchDatas(tablename,"$O("+tablename+")"),false);
			var rows=txt.TrimSplit('\u007f');
			txt=string.Join("\r\n",rows);
			int lineWantedPos1=line1Pos, lineWantedPos2=line2Pos,j=0,k=0;
			if(lineWantedPos1>=rows.Length)
			{
				line1Pos=txt.Length;
				lineWantedPos1=-2;
			}
			if(lineWantedPos2>=rows.Length)
			{
				line2Pos=txt.Length;
				lineWantedPos2=-2;
			}
			while((lineWantedPos1>-1||lineWantedPos2>-1)&&j<rows.Length)
			{
				if(lineWantedPos1==j)
				{
					line1Pos=k;
					lineWantedPos1=-2;
				}
				if(lineWantedPos2==j)
				{
					line2Pos=k;
					lineWantedPos2=-2;
				}
				k+=rows[j].Length+2;
				j++;
			}
			return txt;
		}

		public void StoreTextBoxVariable(string tablename, string txt, bool isRtf)
		{
			if(string.IsNullOrEmpty(tablename)) return;
			var exeList=txt.Replace(new KeyValuePair<char, string>('"', "\"\"")).ToString()
				.TrimEnd().Split(new string[] { "\r\n" },StringSplitOptions.None )
				.Select(x => string.IsNullOrEmpty(x)?(isRtf?"":" ") : x)
				.Select((line, i) => $"S {tablename}({i+1})=\"{line}\"")
				.Prepend1("K "+tablename)
				.ToList();
			Execute(exeList,false);
		}

		//No Activation

		/// <summary>
		/// check whether there is available user space no the server
		/// </summary>
		public void RequestNoActivation(int userCount=-1)
		{
			userCount=userCount.UseIf(x=>(int)QueryDb("W $G(^%BRUNIEA(\"USR\"))").ToIndex(-1).UseIf((IntIndex)0,y=>!y.IsValid),x => x<0);
			MsgCodeExt.ThrowIfTrue(userCount<1,MsgCode.NoFreeUser);
			QueryDb("S %NORDAZA=\"\" F  S %NORDAZA=$O(^%NORDAZA(%NORDAZA)) Q:%NORDAZA=\"\"  L +^%NORDAZA(%NORDAZA):0 I  L -^%NORDAZA(%NORDAZA) K ^%NORDAZA(%NORDAZA)");
			QueryDb("S %NORDAZA=$O(^%NORDAZA(\"\"),-1)+1 S ^%NORDAZA(%NORDAZA)=$H L +^%NORDAZA(%NORDAZA)");
			if((int)QueryDb("S %BRUNIEC=0,%NORDAZA=\"\" F  S %NORDAZA=$O(^%NORDAZA(%NORDAZA)) W:%NORDAZA=\"\" %BRUNIEC Q:%NORDAZA=\"\"  S %BRUNIEC=%BRUNIEC+1").ToIndex(-1)>userCount)
			{
				AApp.Current.SetMessage("Alle Lizenzen in Verwendung!");
				AApp.Current.MsgBox(
					"NORDAZA konnte sich nicht am Server anmelden.\n\n  Alle Lizenzen werden zur Zeit genutzt. Bitte versuchen\n  Sie es zu einem späteren Zeitpunkt nocheinmal."
					,MsgLevel.Error
				);
				MsgCodeExt.ThrowIfTrue(true,MsgCode.NoFreeUser);
			}
		}

		public bool NoActivationKey(int userCount = -1)
		{
			return !Ex.Try(()=>RequestNoActivation(userCount));
		}

		//Resize
		public void SaveDesktopAndScreenSizes(int dw , int dh , int sw , int sh , double DpiX , double DpiY)
		{
			var exes=new []
			{
				$"S %WIN(\"CLIENTSIZE\")=\"{dw},{dh}\"",
				$"S %WIN(\"SCREENSIZE\")=\"{sw},{sh}\"",
				$"S %WIN(\"SCREENDPI\")=\"{DpiX},{DpiY}\""
			};
			Execute(exes,false);
		}

		public GridCellInfo[][] FetchGridRows(string dn,int rowBeg,int rowStop,int colBeg,int colStop)
		{
			Trace.WriteLine($"FetchGridRows {rowBeg}~{rowStop}-{colBeg}~{colStop}");
			return Ex.Try(()=>
				Execute(
					  $"F i={rowBeg}:1:{rowStop}"
					 +$"  W $$GETROW^QCC({dn},i,{colBeg},{colStop}),{Mumps.cQuotSplitterString}"
					,false
				)
				.TrimSplit('\u007F')
				.Select(x => TrimSplitWith0XFF(x)
					.Select(y => new GridCellInfo(y))
					.ToArray()
				)
				.ToArray()
			,new GridCellInfo[0][]);
		}
		public GridCellInfo[] FetchGridRow(string dn,int row,int colBeg,int colStop)
		{
			return TrimSplitWith0XFF(W($"$$GETROW^QCC({dn},{row},{colBeg},{colStop})"))
					.Select(x => new GridCellInfo(x))
					.ToArray();
		}
		public GridCellInfo FetchGridCell(string dn,int row,int col)
		{
			return new GridCellInfo(W($"$$GETCELL^QCC({dn},{row},{col})"));
		}
		public string QccSelectMemo(string memo)
		{
			return W($"$$SELECTM^QCC(\"{EscapeQuotes(memo.ToUpper())}\")");
		}
		public void QccVarSave(string savingVarKey)
		{
			Execute($"D VARSAVE^QCC(\"{EscapeQuotes(savingVarKey)}\")",false);
		}
		public void QccVarLoad(string savedVarKey)
		{
			Execute($"D VARLOAD^QCC(\"{EscapeQuotes(savedVarKey)}\")",false);
		}
		public void QccLoadVars(string savedVarKey)
		{
			Execute($"D LOADVARS^QCC(\"{EscapeQuotes(savedVarKey)}\")",false);
		}
		public void QccKillVars(string dn)
		{
			Execute($"D KILLVARS^QCC(\"{EscapeQuotes(dn)}\")",false);
		}

		public void StoreExeVersion(string exeVersion)
		{
			Execute("S (%MUMPS(\"VER\"),^[%SYS]Z(\"EXE\",%JOB))=\""+EscapeQuotes(exeVersion)+"\"",true);
		}
	}
}
