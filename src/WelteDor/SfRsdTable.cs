/*
 * Builds a tree of tables by reflection over the executing assembly and loads or saves their rows.
 * Each active type with RsdTableAttribute that descends, through bases that are also active
 * tables, from a named root type gets one SfRsdTable. That table is linked under the table of its
 * direct base type and registered by simple type name in a static dictionary. Each table keeps its
 * rows in a list where slot i holds the row whose Index is minIndex + i; lookups by number or name
 * fall through to child, category or parent tables. The static Load and Save entry points parse a
 * URL, build the tree with CreateTable and read the RDTables index to map table names to files.
 * They then walk the tree with a FindLoader delegate that picks one loader per table, in the order
 * LoadBeginning, Load, the loaders' RetryFailureData and Dispose, then LoadEnding.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Linq;

using UrlencodeInfo  = SimpleJSON.JSONClass;

namespace WelteDor
{

public class SfRsdTable
{
	////////////////////////////////
	private System.Type               _TableType;
	/// <summary>
	/// Read with inherit set to false, so the type must carry RsdTableAttribute itself; the
	/// constructor reads minIndex and maxIndex from it straight away.
	/// </summary>
	private RsdTableAttribute         _Attribute;
	/// <summary>
	/// Null for a root table; the database branch of Save uses this to pick the top-level tables to
	/// save.
	/// </summary>
	private SfRsdTable                _ParentTable;
	/// <summary>
	/// Created by the first child's constructor, so null means no children; every method that walks
	/// children checks for null first.
	/// </summary>
	private List<SfRsdTable>          _ChildTables;
	/// <summary>
	/// Slot i holds the row with Index minIndex + i, and null slots are gaps. The list stays null
	/// until the first Add, and GetAt(int) uses that null to decide whether to route through
	/// categories instead.
	/// </summary>
	private List<SfRsdData>           _RsdDatas;

	/// <summary>
	/// Stays -1 unless a constant named after the table type is found on the RsdTable type.
	/// </summary>
	public   int                      TableId;
	/// <summary>
	/// minIndex and maxIndex form the inclusive range of row Index values that Add accepts. They
	/// are copied from the attribute, and MakeCategory may overwrite them for category tables.
	/// </summary>
	public  int minIndex;
	public  int maxIndex;

	private MakeCategoryAttribute     _CategoryAttribute;
	/// <summary>
	/// Entry n is the child table for category number n, which holds indices n*blockSize+1 to
	/// (n+1)*blockSize; entries with no matching table stay null.
	/// </summary>
	private List<SfRsdTable>          Categorys;

	//////////////////////////////
	public SfRsdTable(System.Type type, SfRsdTable parent = null)
	{
		_TableType = type;
		_Attribute = type.GetCustomAttribute<RsdTableAttribute>(false);

		//------------------------------------------------
		// 자신을 테이블 이름으로 RsdTable 클래스에 저장하도록 한다
		// (SfEnumData 에서 테이블을 사용하기위해)
		// - 이 과정에서 테이블 리스트를 생성한다
		//------------------------------------------------
		string      typeName = string.Format("WelteDor.SfRsdData`1[{0}]", type.FullName);
		// Builds the reflection name of SfRsdData<T> closed over this table's type, using the
		// backtick-arity form that Type.GetType expects for generics.
		System.Type genericType    = Type.GetType(typeName);

		// Points the static _RsdTable field of that generic instantiation at this instance.
		// Constructing a second table for the same type, as Load and Save do for RDTables,
		// replaces the earlier one there.
		FieldInfo rsdTable = genericType.GetField("_RsdTable");
		rsdTable.SetValue(null, this);

		//------------------------------------------------

		if(parent != null)
		{
			_ParentTable = parent;

			if(parent._ChildTables == null)
				parent._ChildTables = new List<SfRsdTable>();

			// A child is appended in the order it is constructed; SortChildTable later reorders
			// the list by sortingLayer.
			parent._ChildTables.Add(this);
		}

		// -1 marks a table that is not a category table; MakeCategory sets a category number or
		// Int32.MaxValue.
		CategoryNo  = -1;
		TableId     = -1;

		//------------------------------------------------
		// 다른 프로젝트에 영향을 주지 않고 Id 값을 가져오기 위해
		// - 자신이 속한 RsdTable 클래스의 컴파일 시점 변수값을 가져온다
		System.Type rsdTableType = Type.GetType("WelteDor.RsdTable");
		// TableId stays -1 when there is no RsdTable type or it has no constant named after this
		// table type.
		if(rsdTableType != null)
		{
			FieldInfo  field     = rsdTableType.GetField(_TableType.Name);
			if(field != null)
			{
				// Convert.ChangeType lets the constant be of any integer type, not only int.
				TableId = (int)Convert.ChangeType(field.GetValue(null), typeof(int));
			}
		}

		// Copied into instance fields so MakeCategory can change one table's range without
		// touching the attribute shared by the type.
		minIndex = _Attribute.minIndex;
		maxIndex = _Attribute.maxIndex;
	}

	//-----------------------------------------------------
	public static SfRsdTable GetTable(string name)
	{
		SfRsdTable t = null;

		// TryGetValue leaves t null when the name is not registered, so unknown names yield null.
		_RsdTables.TryGetValue(name, out t);

		return t;
	}

	//-----------------------------------------------------
	public static SfRsdTable CreateTable(string rdname)
	{
		////////////////////////////////////////////////////
		if(_RsdTables != null)
			_RsdTables.Clear();

		////////////////////////////////////////////////////

		SfRsdTable     rootTable = null;
		////////////////////////////////////////////////////
		Assembly         asm   = Assembly.GetExecutingAssembly();
		// All types of the executing assembly are scanned; types in other assemblies never become
		// tables.
		System.Type[]    types = asm.GetTypes();

		List<System.Type> undefTables = new List<System.Type>();
		////////////////////////////////////////////////////
		foreach(System.Type t in types)
		{
			RsdTableAttribute attribute = t.GetCustomAttribute<RsdTableAttribute>(false);


			// Types with no attribute, or with the Inactivate format flag, are dropped both as the
			// root and as members.
			if(attribute == null || attribute.HasFormat(RsdTableFormat.Inactivate))
			{
				continue;
			}
			////////////////////////////////////////////////////
			
			if(t.Name == rdname)
			{
				SfRsdTable  tobj = new SfRsdTable(t);
					
				// The dictionary is cleared above, so registrations from an earlier call are gone
				// before the new tree is built.
				_RsdTables[rdname] = tobj;
				
							
				// Default rows are added while the table still has the attribute's index range,
				// before MakeCategory runs.
				tobj.SetDefaultData();
				rootTable = tobj;				
				continue;
			}

			// The walk starts at t itself and climbs while each base is an active table,
			// collecting t once any type on the chain is named rdname.
			System.Type baseType = t;
			while(baseType != null)
			{
				if(baseType.Name == rdname)
				{
					undefTables.Add(t);
					break;
				}

				baseType = baseType.BaseType;

				// A type under a base with no active table has no parent table to join, so it is
				// left out.
				RsdTableAttribute baseAttribute = (baseType != null) ? baseType.GetCustomAttribute<RsdTableAttribute>(false) : null;
				if(baseAttribute == null || baseAttribute.HasFormat(RsdTableFormat.Inactivate))
					break;
			}
		}


		//하위테이블의 Parent 설정
		int index = 0;
		// Child types are built only after their direct base type's table exists. Types are
		// rotated through until each one finds its parent, so the order they come back from
		// reflection does not matter. Every base type here has an active table (see above).
		while (undefTables.Count > 0)
		{
			// Wraps to the start so skipped types are retried. For example, with C deriving from B
			// and B from the root, the list [C, B] first skips C, registers B, wraps and then
			// registers C.
			if(index >= undefTables.Count) index = 0;

			System.Type t              = undefTables[index];
			SfRsdTable  definedTable = GetTable(t.BaseType.Name);

			if(definedTable != null)
			{
				SfRsdTable tobj = new SfRsdTable(t, definedTable);

				// Keyed by simple type name, so GetTable and GetAt lookups by name use Name rather
				// than FullName.
				_RsdTables[t.Name] = tobj;
				tobj.SetDefaultData();

				///////////////////////////////////////////////////////
				undefTables.RemoveAt(index);
			}
			else
				index++;
		}

		// No active type of that name: no tables.
		if(rootTable == null)
			return null;

		// Sorting runs before MakeCategory, so categories see children in sortingLayer order.
		rootTable.SortChildTable();
		rootTable.MakeCategory();

		// Set to null when no table named RDStringCommon was built under this root.
		SfRsdData.StringTable = GetTable("RDStringCommon");

		///////////////////////////////////////////
		return rootTable;
	}


	//==============================================================
	static public string 			   languageType = "WelteDor.language.kor";		//현재 지정되어 있는 언어 type
	/// <summary>
	/// Maps simple type names to tables for the tree most recently built by CreateTable.
	/// </summary>
	private static Dictionary<string, SfRsdTable>  _RsdTables = new Dictionary<string, SfRsdTable>();


	/// <summary>
	/// The extension is the text after the last dot, lowercased, so "Tables.Json" gives "json". A
	/// name with no dot gives an empty extension and gets a JSON loader.
	/// </summary>
	static SfRsdLoader CreateLoader(string filename, bool readOnly)
	{
		SfRsdLoader loader = null;

		string extension = string.Empty;

		int off = filename.LastIndexOf('.');
		if(off != -1)
			extension = filename.Substring(off + 1, filename.Length - off - 1).ToLower();

        if (extension.CompareTo("xlsx") == 0 || extension.CompareTo("xls") == 0)
		{

		}
		else
			loader = new SfRsdJsonLoader(filename, readOnly);

		return loader;
	}

	//-----------------------------------------------------
	public void GetChildTables(ref List<SfRsdTable> childs)
	{
		// Depth-first, pre-order: each child is added before its own descendants, and rows are
		// appended to the caller's list.
		if(_ChildTables != null)
		{
			foreach(SfRsdTable t in _ChildTables)
			{
				childs.Add(t);
				t.GetChildTables(ref childs);
			}
		}
	}

	//-----------------------------------------------------
	public static bool LoadFromText(string text, RsdTableFormat format)
	{
		// Rebuilds the whole tree from the SfRsdData root, replacing every earlier registration.
		SfRsdTable rootTable = CreateTable("SfRsdData");

		try
		{
			SfRsdTable idxTable = GetTable("RDTables");
			if(idxTable == null)
			     return false;

			// The whole text backs one loader, which is handed to every table.
			SfRsdLoader loader = new SfRsdJsonLoader(text, true);
			var findLoader = new FindLoader((string tablename) => loader);



			// The index table is read alone first with DefaultOnly, so its rows exist before the
			// per-table data is read.
			idxTable.LoadBeginning(RsdTableFormat.DefaultOnly);
			idxTable.Load(findLoader, RsdTableFormat.DefaultOnly);
			idxTable.LoadEnding(RsdTableFormat.DefaultOnly);

			//테이블 인덱스 타겟파일 업데이트
			SfRsdTable systemTable = new SfRsdTable(Type.GetType("WelteDor.RDTables"));
			systemTable.Load(findLoader, RsdTableFormat.System);

			int pos1 = systemTable.GetHeadPosition();
			// Positions are 1-based slot numbers and 0 means the end, so the loop stops when
			// GetNext finds no further non-null row.
			while (pos1 > 0)
			{
				RDTables systemRow = systemTable.GetNext(ref pos1) as RDTables;
				RDTables indexRow  = idxTable.GetAt(systemRow.Name) as RDTables;
				if (indexRow != null)
				{
					indexRow.TargetFile = systemRow.TargetFile;
				}
			}

			//data load
			rootTable.LoadBeginning(format);
			rootTable.Load(findLoader, format);
				
			// Retry runs before Dispose, while the loader is still open, and LoadEnding runs only
			// after the loader is released.
			loader.RetryFailureData();
			loader.Dispose();
			
			rootTable.LoadEnding(format);
		}
		catch(Exception e)
		{
			
			Console.Write("EXCEPTION: {0}\n", e.ToString());
			return false;
		}
		
		Console.Write("LoadFromText completed\n");
		return true;
	}
	
	//-----------------------------------------------------

	public static bool Load(string url, RsdTableFormat format)
	{
		// A device other than "file" goes to the three-argument Load with the SfRsdData root,
		// which skips the index-table pass.
		UrlencodeInfo info = SfRsdLoader.UrlParser(url);
		if(info["device"].ToString() != "file")
			return Load(url, format, "SfRsdData");

		string filename = info["filename"].ToString();

		SfRsdTable rootTable = CreateTable("SfRsdData");

		// Holds one loader per file name, so tables that share a target file share a loader; all
		// of them are disposed on success and on exception.
		Dictionary<string, SfRsdLoader> loaders = new Dictionary<string, SfRsdLoader>();

		try
		{

			SfRsdTable idxTable = GetTable("RDTables");
			if(idxTable == null)
			     return false;

			// The file named in the URL feeds the index table and is the fallback file for every
			// table.
			SfRsdLoader loader = CreateLoader(filename, true);
			loaders.Add(filename, loader);
			var findLoader = new FindLoader((string tablename) => loader);



			idxTable.LoadBeginning(RsdTableFormat.DefaultOnly);
			idxTable.Load(findLoader, RsdTableFormat.DefaultOnly);
			idxTable.LoadEnding(RsdTableFormat.DefaultOnly);

			//테이블 인덱스 타겟파일 업데이트
			SfRsdTable systemTable = new SfRsdTable(Type.GetType("WelteDor.RDTables"));
			systemTable.Load(findLoader, RsdTableFormat.System);
			int pos1 = systemTable.GetHeadPosition();
			while (pos1 > 0)
			{
				RDTables systemRow = systemTable.GetNext(ref pos1) as RDTables;
				RDTables indexRow  = idxTable.GetAt(systemRow.Name) as RDTables;
				if (indexRow != null)
				{
					indexRow.TargetFile = systemRow.TargetFile;
				}
			}
				
			//data load

			rootTable.LoadBeginning(format);
			
			rootTable.Load((tablename) =>
			               {
						// Returning null makes Load skip reading RDTables here, because its rows
						// were already read in the index pass above.
						if (tablename == "RDTables") return null;

						RDTables tableInfo = idxTable.GetAt(tablename) as RDTables;
						// A table with no index row, or an empty TargetFile, reads from the URL's
						// file. Tables naming the same TargetFile reuse the loader cached on first
						// use.
						string   file = (tableInfo == null || string.IsNullOrEmpty(tableInfo.TargetFile)) ? filename : tableInfo.TargetFile;
						SfRsdLoader loader2 = null;
						if (!loaders.TryGetValue(file, out loader2))
						{
							loader2 = CreateLoader(file, true);
							loaders.Add(file, loader2);
						}
						return loader2;
			               },
			               format); 

			// Every loader retries its failed data and is disposed before any LoadEnding hook
			// runs.
			foreach(KeyValuePair<string, SfRsdLoader> item in loaders)
			{
				item.Value.RetryFailureData();
				item.Value.Dispose();
			}

			rootTable.LoadEnding(format);
		}
		catch(Exception e)
		{
			foreach(KeyValuePair<string, SfRsdLoader> item in loaders)
			{
				item.Value.Dispose();
			}

			Console.Write("EXCEPTION: {0}\n", e.ToString());
			return false;
		}
		
		Console.Write("Load completed: {0}\n", filename);
		return true;
	}

	//-----------------------------------------------------
	public static bool Load(string url, RsdTableFormat format, string rdname)
	{
		UrlencodeInfo info = SfRsdLoader.UrlParser(url);

		string device = info["device"].ToString();

		if(device != "file")
		{
			// CreateTable returns null when no active type has the name rdname, in which case
			// nothing is loaded.
			SfRsdTable rootTable = CreateTable(rdname);
			SfRsdLoader loader = null;

			try
			{
				if(rootTable != null)
				{
					rootTable.LoadBeginning(format);
					rootTable.Load((tablename) => loader,
						format); 
					loader.RetryFailureData();
					rootTable.LoadEnding(format);
				}
				loader.Dispose();
			}
			catch(Exception e)
			{
				if(loader != null)
					loader.Dispose();
				
				Console.Write("EXCEPTION: {0}\n", e.ToString());
				return false;
			}
			
			Console.Write("Load completed from database: {0}\n", info["host"].ToString());
		}
		else
		{
			string filename = info["filename"].ToString();
			
			SfRsdTable rootTable = CreateTable(rdname);
			SfRsdLoader loader = null;
			
			try
			{
				if(rootTable != null)
				{
					rootTable.LoadBeginning(format);
										
					// Created after LoadBeginning; the lambda captures the variable, so Load sees
					// the loader assigned here.
					loader = CreateLoader(filename, true);
					
					// Every table in the tree reads from the single file in the URL; no index
					// table is consulted on this path.
					rootTable.Load((tablename) => loader,
						format); 
					loader.RetryFailureData();
					loader.Dispose();

					rootTable.LoadEnding(format);
				}
			}
			catch(Exception e)
			{
				if(loader != null)
					loader.Dispose();
				
				Console.Write("EXCEPTION: {0}\n", e.ToString());
				return false;
			}
			
			Console.Write("Load completed: {0}\n", filename);
		}
		
		return true;
	}

	//-----------------------------------------------------
	public static bool Save(string url, RsdTableFormat format)
	{
		// Saves the tree rooted at SfRsdData.
		return Save(url, format, "SfRsdData");
	}
	
	//-----------------------------------------------------
	// 전체테이블의 저장을 실행하기보다는 최상위 테이블 하나를 지정하여 저장할수 있음
	//-----------------------------------------------------
	public static bool Save(string url, RsdTableFormat format, string rdname)
	{
		UrlencodeInfo info = SfRsdLoader.UrlParser(url);
		
		string device = info["device"].ToString();
		
		// sql은 db내의 모든 테이블을 저장하기에 최상위 테이블을 지정할수 없음
		if(device != "file")
		{
			SfRsdLoader loader = null;
			
			try
			{
				// Each table with no parent is saved, and Save recurses into its children, so
				// every registered tree is covered.
				foreach(KeyValuePair<string, SfRsdTable> e in _RsdTables)
				{
					SfRsdTable t = e.Value;
					if(t.ParentTable == null)
						t.Save((tablename) => loader,
						       format);
				}
				loader.Dispose();
			}
			catch(Exception e)
			{
				if(loader != null)
					loader.Dispose();

				Console.Write("EXCEPTION: {0}\n", e.ToString());
				return false;
			}
			
			Console.Write("Save completed to database: {0}\n", info["host"].ToString());
		}
		else
		{
			string filename = info["filename"].ToString();
			
			//Table index table create
			SfRsdTable idxTable = null;
				
			//To make a more configuration options, we need to find the tables at the present time.
			SfRsdLoader tblLoader = CreateLoader(filename, true);
			// For the Client format, when the target file already has an RDTables table, the file
			// mapping comes from that stored copy, read with the System format, instead of the
			// in-memory index.
			if(format == RsdTableFormat.Client && tblLoader.IsExist("RDTables"))
			{
				// This construction also repoints SfRsdData<RDTables>._RsdTable at this temporary
				// table.
				idxTable = new SfRsdTable(Type.GetType("WelteDor.RDTables"));
					
				//currnet config.		
				idxTable.Load((tablename) => tblLoader,
					RsdTableFormat.System);
			}
			else
			{
				//current table
				idxTable = GetTable("RDTables");
			}
			// The probing loader is released before any write loader for the same file is opened.
			tblLoader.Dispose();

			//하나의 ext에 대하여 하나의 로더만 사용하기위해 dictionary로 관리함
			Dictionary<string, SfRsdLoader> loaders  = new Dictionary<string, SfRsdLoader>();
			
			try
			{
				// Only the subtree under rdname is written; a name with no registered table saves
				// nothing and still reports success.
				SfRsdTable rootTable = GetTable(rdname);
				
				if(rootTable != null)
                    rootTable.Save((tablename) =>
                               {
							RDTables tableInfo = idxTable.GetAt(tablename) as RDTables;
							string   file = (tableInfo == null || string.IsNullOrEmpty(tableInfo.TargetFile)) ? filename : tableInfo.TargetFile;
							SfRsdLoader loader = null;
							if (!loaders.TryGetValue(file, out loader))
							{
								// Write loaders are opened with readOnly set to false, one per
								// distinct target file.
								loader = CreateLoader(file, false);
								loaders.Add(file, loader);
							}
							return loader;
                               },
                               format);

				foreach(KeyValuePair<string, SfRsdLoader> item in loaders)
				{
					item.Value.Dispose();
				}
			}
			catch(Exception e)
			{
				Console.Write("EXCEPTION: {0}\n", e.ToString());
				return false;
			}
			
			Console.Write("Save completed: {0}\n", filename);
		}

		return true;
	}
	
	//-----------------------------------------------------
	void LoadBeginning(RsdTableFormat format)
	{
		// A table whose attribute format is 0 skips its hook. Otherwise a public static
		// LoadBeginning declared on the type or a base is invoked with no arguments, the parent
		// before its children.
		if(_Attribute.format != 0)
		{
			MethodInfo method = _TableType.GetMethod("LoadBeginning", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
			if(method != null)
			{
			    method.Invoke(null, null);
			}
		}

		if(_ChildTables != null)
		{
			foreach(SfRsdTable t in _ChildTables)
			{
				t.LoadBeginning (format);
			}
		}
	}
	
	//-----------------------------------------------------
	void LoadEnding(RsdTableFormat format)
	{
		// Runs in the same pre-order as LoadBeginning, so each parent's LoadEnding hook runs
		// before those of its children.
		if(_Attribute.format != 0)
		{
			MethodInfo method = _TableType.GetMethod("LoadEnding", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
			if(method != null)
			{
			    method.Invoke(null, null);
			}
		}

		if(_ChildTables != null)
		{
			foreach(SfRsdTable t in _ChildTables)
			{
				t.LoadEnding (format);
			}
		}
	}
	
	//-----------------------------------------------------
	public bool Load(FindLoader findLoader, RsdTableFormat format)
	{
		
		// findLoader is called for every table, even one that will not be read, so the delegate's
		// caching side effects happen for all tables.
		SfRsdLoader loader = findLoader(Name);
		// A table is read only if it has a loader and its attribute format shares at least one
		// flag with the requested format.
		if (loader != null && _Attribute.format != 0 && (_Attribute.format & format) != 0)
		{
			Console.Write("{0} ... ", DisplayName);
			loader.Load(this);
			Console.Write("completed\n");
		}
		
		if(_ChildTables != null)
		{
			int nCount = _ChildTables.Count;

			// Children load from last to first, while Save goes from first to last; a child
			// returning false stops the remaining siblings.
			for(int i=nCount-1; i>=0; --i)
			{
				if(_ChildTables[i].Load(findLoader,
					format) == false)
					return false;
			}
		}

		return true;
	}
	
	//-----------------------------------------------------
	public bool Save(FindLoader findLoader, RsdTableFormat format)
	{
		SfRsdLoader loader = findLoader(Name);
		if (loader != null && _Attribute.format != 0 && (_Attribute.format & format) != 0)
		{
			Console.Write("{0} ... ", DisplayName);
			loader.Save(this);
			Console.Write("completed\n");
		}

		if(_ChildTables != null)
		{
			for(int i=0, n=_ChildTables.Count; i<n; ++i)
			{
				if(_ChildTables[i].Save(findLoader,
					                        format) == false)
					return false;
			}
		}
		
		return true;
	}
	
	//-----------------------------------------------------
	public string Name { get { return _TableType.Name; } }
	//-----------------------------------------------------
	public System.Type TableType { get { return _TableType; } }
	//-----------------------------------------------------
	public RsdTableAttribute Attribute { get { return _Attribute; } }
	//-----------------------------------------------------
	public string TypeName { get { return _TableType.Name; } }
	//-----------------------------------------------------
	public string FullTypeName { get { return _TableType.FullName; } }
	
	//-----------------------------------------------------
	string GetDisplayString(string name, string typeName = null)
	{
		// Falls back to the table's own type name, so a table looks up fields on the language type
		// that has its name.
		if(string.IsNullOrEmpty(typeName))
			typeName = _TableType.Name;

		Assembly asm = Assembly.GetExecutingAssembly();
		// Both the namespace (from languageType) and the type name must match exactly with ordinal
		// comparison; the assembly is rescanned on every call.
		System.Type[] types = (from type in asm.GetTypes()
		                      where string.Equals(type.Namespace, languageType, StringComparison.Ordinal) && string.Equals(type.Name, typeName, StringComparison.Ordinal)
		                      select type).ToArray();

		if(types.Length > 0)
		{
			FieldInfo tableField = types[0].GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
			if(tableField != null)
				return tableField.GetValue(null).ToString();
		}

		// An empty string means no language type or no public static field of that name was found.
		return string.Empty;
	}
	
	//-----------------------------------------------------
	public string DisplayName
	{
		get 
		{
			string displayString = GetDisplayString("TableString");
			if (!string.IsNullOrEmpty(displayString))
			{
				// The display name is the text before the first tab, or the whole string when
				// there is none. For example, "Items\tAll rows" gives "Items".
				int cutPos = displayString.IndexOf('\t');
				displayString  = displayString.Substring(0, cutPos != -1 ? cutPos : displayString.Length);
				return displayString;
			}
			
			return TypeName;
		}
	}
	
	//-----------------------------------------------------
	public string Description
	{
		get 
		{
			string displayString = GetDisplayString("TableString");
			if (!string.IsNullOrEmpty(displayString))
			{
				int cutPos = displayString.IndexOf('\t');
				// Keeps the text after the first tab, so "Items\tAll rows" gives "All rows". With
				// no tab, the whole length is removed, giving an empty string.
				return displayString.Remove(0, cutPos != -1 ? cutPos + 1 : displayString.Length);
			}
			
			return string.Empty;
		}
	}
	
	//-----------------------------------------------------
	public SfRsdTable ParentTable
	{
		get { return _ParentTable; }
	} 
	//-----------------------------------------------------
	public List<SfRsdTable> ChildTables
	{
		get { return _ChildTables; }
	}
	

	//-----------------------------------------------------
	public bool     IsEnum 
	{
		get 
		{
			System.Type baseType = _TableType;
			// The check starts at the table's own type and compares names only. It stops at the
			// last type that still has a base, so object itself is never tested.
			while(baseType.BaseType != null)
			{
				if(string.Equals(baseType.Name, "SfEnumData"))
					return true;
					
				baseType = baseType.BaseType;
			}
	
			return false;
		} 
	}
	
	//-----------------------------------------------------
	public bool     HasDefaultData
	{
		get 
		{
			return (_TableType.GetCustomAttribute<RsdDefaultAttribute>(false) != null);
		} 
	}
	
	//-----------------------------------------------------
	public bool   HasCategory
	{
		get
		{
			// True for a table owning a category list, or for a table with a category number that
			// has children. The Int32.MaxValue given to unmatched tables also counts as a category
			// number.
			return (Categorys != null || (CategoryNo > -1 &&
				                              	(_ChildTables != null)));
		}
	}
	
	//-----------------------------------------------------
	public int     CategoryNo
	{
		get;
		set;
	}
	//-----------------------------------------------------
	public int MinIndex
	{
		get { return minIndex; }
		set { minIndex =  value; }
	}
	
	//-----------------------------------------------------
	public void SortChildTable()
	{
		if(_ChildTables != null)
		{
			int cnt = _ChildTables.Count;
			
			// Each later child with a strictly smaller sortingLayer is rotated into slot i,
			// shifting the others right, so equal layers keep their order. For example, layers [2,
			// 1a, 1b] become [1a, 1b, 2].
			for(int i = 0; i < cnt - 1; i++)
			{
				for(int j = i + 1; j < cnt; j++)
				{
					if(_ChildTables[i]._Attribute.sortingLayer > _ChildTables[j]._Attribute.sortingLayer)
					{
						SfRsdTable t = _ChildTables[j];
						
						for(int k = j; k > i; k--)
						{
							_ChildTables[k] = _ChildTables[k-1];
						}
						
						_ChildTables[i] = t;
					}
				}
			}
			
			foreach(SfRsdTable o in _ChildTables)
				o.SortChildTable();
		}
	}
	
	//-----------------------------------------------------
	public void MakeCategory()
	{
		// Only a table carrying MakeCategoryAttribute builds categories. The attribute's type
		// names the config table, and that type's RsdDefaultAttribute names the type whose
		// constants map tables to config rows.
		_CategoryAttribute = TableType.GetCustomAttribute<MakeCategoryAttribute>(false);
		
		if(_CategoryAttribute != null)
		{
			Categorys = new List<SfRsdTable>();
			
			SfRsdTable configTable = GetTable(_CategoryAttribute.type.Name);
			
			RsdDefaultAttribute attr = _CategoryAttribute.type.GetCustomAttribute<RsdDefaultAttribute>(false);
			
			List<SfRsdTable> searchTables = new List<SfRsdTable>();
			GetChildTables(ref searchTables);
			
			// Every descendant at any depth is matched, not only direct children.
			foreach(SfRsdTable t in searchTables)
			{
				string tableName  = t.Name;
				int    nameLength = tableName.Length - 1;
				FieldInfo field   = null;
				
				int    i = 0;
				do
				{
					// Tries suffixes of the table name from longest to length two and keeps the
					// first constant found. For the name "ABCD", it tries "ABCD", then "BCD", then
					// "CD"; a one-letter name is tried once as a whole.
					field = attr.type.GetField(tableName.Substring(i));
					
					if(field != null)
						break;
				}
				while ((i += 1) < nameLength);
				
				if(field != null)
				{
					// The constant's value is the row index in the config table, and that row's
					// Index becomes the category number.
					SfRsdData data = configTable.GetAt((int) Convert.ChangeType(field.GetValue(null), typeof(int)));
					
					// Pads with nulls so that Categorys[data.Index] exists.
					for(int i2 = Categorys.Count; i2 <= data.Index; i2++)
						Categorys.Add(null);
					
					Categorys[data.Index] = t;
					
					t.CategoryNo = data.Index;
					// With blockSize 1000 and category 2, the range becomes 2001 to 3000. This
					// matches the (nIndex - 1) / blockSize routing in GetAt.
					t.minIndex = data.Index * _CategoryAttribute.blockSize + 1;
					t.maxIndex = t.minIndex + _CategoryAttribute.blockSize -1;
					
					// Set only when the config row's type declares a field named availableTable.
					FieldInfo availableTable = data.GetType().GetField("availableTable");
					if(availableTable != null)
						availableTable.SetValue(data, t); 					
				}
				else
					t.CategoryNo = Int32.MaxValue;
			}
		}
		else if(_ChildTables != null)
		{
			// A table with the attribute does not recurse, so a MakeCategoryAttribute below it is
			// not processed.
			foreach(SfRsdTable o in _ChildTables)
				o.MakeCategory();
		}
	}
	
	//-----------------------------------------------------
	public void SetDefaultData(System.Type type = null)
	{
		//-----------------------------------------------------
		if(type == null)
		{
			RsdDefaultAttribute attr = _TableType.GetCustomAttribute<RsdDefaultAttribute>(false);
			if(attr != null)
				type = attr.type;
		}
		
		//-----------------------------------------------------
		if(_Attribute.HasFormat(RsdTableFormat.FixedData))
		{
			// Fixed rows are named from fields "value{i}" of the default type's language entry, or
			// the table's own when there is no default type. For minIndex 1 the first field is
			// "value1".
			string thisTypeName = type != null? type.Name: _TableType.Name;
			
			for(int i = minIndex; i <= maxIndex; i++)
			{
				string   valueName = string.Format("value{0}", i);
				string[] values    = GetDisplayString(valueName, thisTypeName).Split('\t');
				
				SfRsdData data = Activator.CreateInstance(_TableType) as SfRsdData;
				data.Index = (ushort)i;
				
				RsdFieldInfo[] fieldInfos = RsdFieldInfo.GetFields(_TableType, false, false);
				// Every field info except the first is reset with an empty string.
				for(int j = 1; j < fieldInfos.Length; j++)
				{
					if(fieldInfos[j].SetValue(data, string.Empty, RsdConvertFormat.None) == false)
					{
						Console.Write("WARNING: '{0}({1})'의 \"{2}\" 필드에 값을 설정하지 못했습니다.\n", DisplayName, data.Index, fieldInfos[j].DisplayName);
					}
				}
				// With no language text, the fixed row gets an empty name.
				data.name = (values.Length > 0 && values[0].Length > 0)? values[0]: string.Empty;
				data.desc = (values.Length > 1)? values[1]: string.Empty;
				
				Add(data);
			}
		}
		
		//-----------------------------------------------------
		if(type != null)
		{
			RsdFieldInfo[] fieldInfos = RsdFieldInfo.GetFields(_TableType, false, false);
			FieldInfo[]    fields     = type.GetFields();
			
			bool isEnumTable = IsEnum;
			foreach(FieldInfo f in fields)
			{
				// Only constant fields become rows. Each value, cast to ushort, is the row Index,
				// so a constant inside a FixedData range replaces the fixed row in that slot.
				if(f.IsLiteral)
				{
					ushort id = (ushort)Convert.ChangeType(f.GetValue(null), typeof(ushort));
					
					string[] values = GetDisplayString(f.Name, type.Name).Split('\t');
					
					SfRsdData data = Activator.CreateInstance(_TableType) as SfRsdData;
					data.Index     = id;
					
					for(int j = 1; j < fieldInfos.Length; j++)
					{
						if(fieldInfos[j].SetValue(data, string.Empty, RsdConvertFormat.None) == false)
						{

						}
					}
					// With no language text, the row is named after the constant.
					data.name      = (values.Length > 0 && values[0].Length > 0)? values[0]: f.Name;
					data.desc      = (values.Length > 1)? values[1]: string.Empty;
					
					if(isEnumTable)
					{
						SfEnumData enumData = data as SfEnumData;
						
						// Enum rows record "TypeName.FieldName" of the constant that produced
						// them.
						enumData.Enum = string.Format("{0}.{1}", type.Name, f.Name);
					}
					
					// Add drops a row whose Index falls outside minIndex..maxIndex without
					// reporting it.
					Add(data);
				}
			}
		}
	}
	
	//-----------------------------------------------------
	public bool Add(SfRsdData data)
	{
		if(_RsdDatas == null)
			_RsdDatas = new List<SfRsdData>();
		
		// Indices outside the inclusive range are refused without growing the list.
		if(data.Index < minIndex || data.Index > maxIndex)
			return false;
		
		// With minIndex 101 and Index 105 the slot is 4; the list is padded with nulls to length
		// 5, and an existing row in that slot is replaced.
		int index = data.Index - minIndex;
		
		for(int i = _RsdDatas.Count(); i <= index; i++)
		{
			_RsdDatas.Add(null);
		}
		
		_RsdDatas[index] = data;
		
		return true;
	}
	
	//-----------------------------------------------------
	public SfRsdData Add(System.Type type)
	{
		if(_RsdDatas == null)
			_RsdDatas = new List<SfRsdData>();
		
		// A null type means this table's own type; any other type is looked up among the direct
		// children only, so a grandchild type gives null.
		if(type == null || object.Equals(type, _TableType))
		{
			SfRsdData data = Activator.CreateInstance(_TableType) as SfRsdData;
			
			// Count includes null gaps, so the new Index follows the last slot. With minIndex 1
			// and three slots, the new Index is 4.
			data.Index = (ushort)(minIndex + _RsdDatas.Count());
			
			RsdFieldInfo[] fieldInfos = RsdFieldInfo.GetFields(_TableType, false, false);
			for(int j = 1; j < fieldInfos.Length; j++)
			{
				if(fieldInfos[j].SetValue(data, string.Empty, RsdConvertFormat.None) == false)
				{
					Console.Write("WARNING: '{0}({1})'의 \"{2}\" 필드에 값을 설정하지 못했습니다.\n", DisplayName, data.Index, fieldInfos[j].DisplayName);
				}
			}
			data.Init();
			
			Add(data);
			
			return data;
		}
		else
		{
			foreach(SfRsdTable t in _ChildTables)
			{
				if(object.Equals(type, t.TableType))
				{
					return t.Add(type);
				}
			}
		}
		
		return null;
	}
	
	//-----------------------------------------------------
	public void Del(int index)
	{
		// An index below minIndex or past the list skips this table's rows and is tried on the
		// children.
		if(_RsdDatas != null && _RsdDatas.Count() > 0 && index >= minIndex)
		{
			int myIndex = index - minIndex;
			
			if(myIndex < _RsdDatas.Count())
			{
				_RsdDatas[myIndex] = null;
				
				// Clearing the last slot trims trailing nulls, so [A, null, C] becomes [A] after
				// deleting C; this shrinks the Index that Add(Type) gives next.
				if(myIndex == _RsdDatas.Count() - 1)
				{
					for(int i = _RsdDatas.Count() - 1; i >= 0; i--)
					{
						if(_RsdDatas[i] != null)
							break;
						
						_RsdDatas.RemoveAt(i);
					}
				}
				
				return;
			}
		}
		
		// Deletes from the first child whose GetAt finds the index, searching that child's own
		// subtree.
		if(_ChildTables != null)
		{
			foreach(SfRsdTable t in _ChildTables)
			{
				if(t.GetAt(index) != null)
				{
					t.Del(index);
					return;
				}
			}
		}
	}
	
	//-----------------------------------------------------
	public void Del(string name)
	{
		// Resolves the name through GetAt, which includes children, then deletes by Index starting
		// from this table.
		SfRsdData data = GetAt(name);
		if(data != null)
			Del(data.Index);
	}
	
	//-----------------------------------------------------
	public int GetHeadPosition()
	{
		if(_RsdDatas != null)
		{
			// Returns the 1-based position of the first non-null slot, or 0 when there is none, so
			// callers loop while the position is above 0.
			for(int i=0; i<_RsdDatas.Count(); ++i)
			{
				if (_RsdDatas[i] != null)
					return i+1;
			}
		}
		
		return 0;
	}
	
	//-----------------------------------------------------
	public SfRsdData GetNext(ref int pos)
	{
		// pos must be a position from GetHeadPosition or GetNext. For [A, null, C], head 1 returns
		// A with pos 3, then C with pos 0.
		int          idx  = pos-1;
		pos =                 0;
		
		SfRsdData retVal = _RsdDatas[idx];
		
		++idx;
		for(; idx<_RsdDatas.Count(); ++idx)
		{
			if(_RsdDatas[idx] != null)
			{
				pos = idx+1;
				break;
			}
		}
		
		return retVal;
	}
	
	//-----------------------------------------------------
	public SfRsdData GetAt(int nIndex)
	{
		if(_RsdDatas != null)
		{
			if(nIndex >= minIndex)
			{
				int index = nIndex - minIndex;
				
				if(index >= 0 && index < _RsdDatas.Count())
					return _RsdDatas[index];
			}
			
			return null;
		}
		else if(Categorys != null)
		{
			// With blockSize 1000, index 2001 routes to category 2 and index 1000 to category 0.
			// This branch is reached only when the table has no rows list of its own.
			int category = (nIndex - 1) / _CategoryAttribute.blockSize;
			
			if(category >= 0 && category < Categorys.Count)
			{
				SfRsdTable table = Categorys[category];
				
				if(table != null && table._RsdDatas != null)
					return table.GetAt(nIndex);
			}
		}
		else if(CategoryNo > -1)
		{
			// A category table without its own rows asks its parent, which routes by block. The
			// parent only calls back into tables that have rows, so the lookup does not bounce
			// back.
			return _ParentTable.GetAt(nIndex);
		}
		
		return null;
	}
	
	//-----------------------------------------------------
	public SfRsdData GetAt(string name)
	{
		if(string.IsNullOrEmpty(name))
			return null;
		
		// "#12" and "12" both resolve by number. A successful parse returns that lookup even when
		// it is null, without trying names, while an unparsable "#" name is matched by name as
		// given.
		if(name[0] == '#')
		{
			int index = 0;
			if(Int32.TryParse(name.Remove(0, 1), out index))
				return GetAt(index);
		}
		else
		{
			int index = 0;
			if(Int32.TryParse(name, out index))
				return GetAt(index);
		}
		
		if(_RsdDatas != null)
		{
			for(int i = 0; i < _RsdDatas.Count(); i++)
			{
				// string.Compare with two arguments is case-sensitive and culture-aware; the first
				// matching row in slot order wins, before any child is searched.
				if(_RsdDatas[i] != null && string.Compare(_RsdDatas[i].Name, name) == 0)
					return _RsdDatas[i];
			}
		}
		
		if(_ChildTables != null)
		{
			foreach(SfRsdTable t in _ChildTables)
			{
				SfRsdData ret = t.GetAt(name);
				if(ret != null)
					return ret;
			}
		}
		
		return null;
	}
	
	//-----------------------------------------------------
	public int GetCount()
	{
		int cnt = 0;
		
		// Counts non-null rows in the whole subtree, with children counted before this table's own
		// rows.
		if(_ChildTables != null)
		{
			foreach(SfRsdTable t in _ChildTables)
			{
				cnt += t.GetCount();
			}
		}
		
		if(_RsdDatas != null)
		{
			for(int i = 0; i < _RsdDatas.Count(); i++)
			{
				if(_RsdDatas[i] != null)
					cnt++;
			}
		}
		
		return cnt;
	}

	//-----------------------------------------------------
	public SfRsdData GetData(string name)
	{
		// Same as GetAt(string) except that names are matched only among this table's own rows;
		// numbers still go through GetAt(int) routing.
		if(string.IsNullOrEmpty(name))
			return null;
		
		if(name[0] == '#')
		{
			int index = 0;
			if(Int32.TryParse(name.Remove(0, 1), out index))
				return GetAt(index);
		}
		else
		{
			int index = 0;
			if(Int32.TryParse(name, out index))
				return GetAt(index);
		}
		
		if(_RsdDatas != null)
		{
			for(int i = 0; i < _RsdDatas.Count(); i++)
			{
				if(_RsdDatas[i] != null && string.Compare(_RsdDatas[i].Name, name) == 0)
					return _RsdDatas[i];
			}
		}
		
		return null;
	}

	//-----------------------------------------------------

	public IEnumerator GetEnumerator()
	{
		return new RsdDataEnumerator(this);
	}
	/// <summary>
	/// Yields this table's rows in slot order, then each child's rows through that child's own
	/// enumerator, so the subtree is visited pre-order.
	/// </summary>
	private class RsdDataEnumerator : IEnumerator
	{
		SfRsdTable                         table;
		IEnumerator<SfRsdTable>            child;
		IEnumerator                        childPos;
		/// <summary>
		/// -1 means not started, a value above 0 is the 1-based slot of the current own row, and -2
		/// means the own rows are finished.
		/// </summary>
		int                                pos = -1;
		
		public RsdDataEnumerator(SfRsdTable table)
		{
			this.table = table;

			if (table._ChildTables != null)
			{
				child = table._ChildTables.GetEnumerator();

			}
		}

		public object Current {
			get
			{
				// While own rows are in progress the current row is read from the slot; afterwards
				// the current child's enumerator supplies it.
				return (pos > 0) ? table._RsdDatas[pos - 1] : childPos.Current;
			}
		}


		public bool MoveNext()
		{
			if (pos == -1)
			{
				if ((pos = table.GetHeadPosition() ) > 0)
					return true;
				pos = -2;
			}
			else if (pos > 0)
			{
				// GetNext moves pos to the next non-null slot or to 0; its returned row is already
				// the one Current reported.
				table.GetNext(ref pos);
				if (pos > 0)
					return true;
				pos = -2;
			}

			if (childPos == null)
			{
				if (child == null || child.MoveNext() == false)
					return false;

				// Each child table's GetEnumerator gives a fresh enumerator covering that child's
				// whole subtree.
				childPos = child.Current.GetEnumerator();
			}

			if (childPos.MoveNext())
				return true;

			childPos = null;

			// When a child's rows run out, the call repeats to move on to the next child, until no
			// children remain.
			return MoveNext();
		}

		public void Reset()
		{
			// Restarts the own rows from the head and the child iteration from the first child.
			pos = -1;
			if (table._ChildTables != null)
				child = table._ChildTables.GetEnumerator();
		}
	}
};

}
