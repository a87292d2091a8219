using System;
using System.Collections.Generic;
using SimpleJSON;

namespace WelteDor
{
  /// <summary>
  /// loader for Rsd Data
  /// </summary>
  public class SfRsdLoader : IDisposable
  {
    /// <summary>
    /// read_only flag(true:read only)
    /// </summary>
    protected bool			readOnly;
    /// <summary>
    /// exception
    /// </summary>
    public Exception			exception;
    /// <summary>
    /// error record
    /// </summary>
    protected List<RsdFieldData>	failureDatas = new List<RsdFieldData>();

    /// <summary>
    /// Collection Method
    /// </summary>
    public SfRsdLoader(bool readOnly) { this.readOnly = readOnly; }

    /// <summary>
    /// URL analysis
    /// </summary>
    /// <param name="url">URL</param>
    /// <return>analysis result
    /// {
    /// [device][username][password][host][port][dbname][filename][ext]
    /// }
    /// </return>
    public static JSONClass UrlParser(string url)
    {
      // Only the device is lower-cased; user name, password, host, database and file names come
      // back as written.
      JSONClass j = new JSONClass();
      // Without "://" the address is a bare file path; for example "data/items.json" gives device
      // "file", filename "data/items.json" and ext "json".
      int pos = url.IndexOf("://");
      int pos1 = 0;
      int pos2 = 0;
      if(pos != -1) {
	j.Add("device", url.Substring(0, pos).ToLower());
	pos1 = pos + 3;
      }else{
	j.Add("device", "file");
      }
      if(String.Compare(j["device"].ToString(), "file") != 0) {
	pos = url.IndexOf('@', pos1);
	if(pos != -1) {
	  pos2 = pos;
	  // If there is an '@' but no ':' before it, no username or password is added, and the text
	  // before '@' is skipped.
	  pos = url.IndexOf(':', pos1, pos2-pos1);
	  if(pos != -1) {
	    j.Add("username", url.Substring(pos1, pos-pos1));
	    j.Add("password", url.Substring(pos+1, pos2-pos-1));
	  }
	  pos1 = pos2 + 1;
	}
	pos2 = url.IndexOf('/', pos1);
	if(pos2 == -1) {
	  pos2 = url.Length;
	}
	// The port colon is only looked for between the host start and the first '/', so colons inside
	// the database part are not read as a port.
	pos = url.IndexOf(':', pos1, pos2-pos1);
	if(pos == -1) {
	  pos = pos2;
	}
	j.Add("host", url.Substring(pos1, pos-pos1));
	pos1 = pos + 1;
	// A port is added only when there is text between the colon and the '/'; "host:/db" gives no
	// port.
	if(pos1 < pos2) {
	  j.Add("port", url.Substring(pos1, pos2-pos1));
	  pos1 = pos2 + 1;
	}
	// With no '/' after the host, dbname is left out rather than being set to an empty string.
	if(pos2 != url.Length) {
	  j.Add("dbname", url.Substring(pos1));
	}
      }else{
	j.Add("filename", url.Substring(pos1));
	// The last '.' after the last folder separator; a file with no extension has no ext.
	pos = url.LastIndexOf('.');
	if(pos != -1 && pos > url.LastIndexOfAny(new char[] { '/', '\\' })) {
	  j.Add("ext", url.Substring(pos+1));
	}
      }
      return j;
    }

    /// <summary>
    /// Lead resource release
    /// </summary>
    public virtual void Dispose()
    {
      // After Dispose, RetryFailureData and both SetData overloads would hit a null list.
      failureDatas = null;
    }

    /// <summary>
    /// Exist table name confirmation
    /// </summary>
    /// <param name="tablename">talbe name</param>
    /// <return>result(true:exist)</return>
    public virtual bool IsExist(string tablename) { return false; }

    /// <summary>
    /// Table data reading
    /// </summary>
    /// <param name="table">RSD Table</param>
    /// <return>result(true:success)</return>
    public virtual bool Load(SfRsdTable table) { return false; }
    /// <summary>
    /// Table data saving
    /// </summary>
    /// <param name="table">RSD Table</param>
    /// <return>result(true:success)</return>
    public virtual bool Save(SfRsdTable table) { return false; }

    /// <summary>
    /// RSD Data registration
    /// </summary>
    /// <param name="table">RSD Table</param>
    /// <param name="jschema">Schema Data</param>
    /// <param name="jdatas">Data group</param>
    /// <param name="arrayExtend">Array Feature expansion(true:expansion)</param>
    protected void SetData
      (SfRsdTable table, JSONArray jschema, JSONArray jdatas, bool arrayExtend=false)
    {
      if(jschema != null) {
	Type type = table.TableType;
	RsdFieldInfo[] list = RsdFieldInfo.GetFields
	  (type, false, arrayExtend);
	int length = list.Length;
	// If the schema has no "Index" column, index becomes -1 and every row is looked up by an
	// empty key.
	int index = 0;
	int[] reflect = new int[length];
	/* Field Data Synchronization */
	for(int i=0; i<length; ++i) {
	  // -1 marks a field missing from the schema; such fields are set from an empty string rather
	  // than skipped.
	  reflect[i] = -1;
	  string name = list[i].Name;
	  for(int n=jschema.Count, k=0; k<n; ++k) {
	    if(name == jschema[k].ToString()) {
	      reflect[i] = k;
	      break;
	    }
	  }
	  if(name == "Index") {
	    index = reflect[i];
	  }
	}
	/* Data registration */
	for(int i=jdatas.Count, j=0; j<i; ++j) {
	  JSONArray jdata = jdatas[j] as JSONArray;
	  // An existing record with the same key is reused, so loading the same rows twice updates
	  // records instead of duplicating them.
	  SfRsdData data = table.GetAt(jdata[index].ToString());
	  if(data == null) {
	    data = Activator.CreateInstance(type) as SfRsdData;
	  }
	  /* Data mapping with name field  */
	  for(int k=0; k<length; ++k) {
	    RsdFieldInfo field_info = list[k];
	    int n = reflect[k];
	    JSONNode j_field_data = (n != -1)
	      ? jdata[n] : new JSONData(String.Empty);
	    // A field that fails to convert is queued with its raw text so RetryFailureData can set it
	    // later, for example once the tables it refers to are loaded.
	    if(!field_info.SetValue
	       (data, j_field_data, RsdConvertFormat.None)) {
	      failureDatas.Add(new RsdFieldData
			       (data, field_info, j_field_data.ToString(),
				type.Name));
	    }
	  }
	  // Init runs after every field has been tried, even if some failed and wait for a retry.
	  data.Init();
	  table.Add(data);
	}
      }else{
	// Without a schema, each row must be a JSON object keyed by field name.
	SetData(table, jdatas, arrayExtend);
      }
    }
    /// <summary>
    /// RSD Data registration
    /// </summary>
    /// <param name="table">RSD Table</param>
    /// <param name="jdatas">Data group</param>
    /// <param name="arrayExtend">Array Feature expansion(true:expansion)</param>
    protected void SetData
      (SfRsdTable table, JSONArray jdatas, bool arrayExtend=false)
    {
      Type type = table.TableType;
      RsdFieldInfo[] list = RsdFieldInfo.GetFields
	(type, false, arrayExtend);
      int length = list.Length;
      /* Data registration */
      for(int i=jdatas.Count, j=0; j<i; ++j) {
	JSONClass jdata = jdatas[j] as JSONClass;
	// Rows are matched to existing records by their "Index" member.
	SfRsdData data = table.GetAt(jdata["Index"].ToString());
	if(data == null) {
	  data = Activator.CreateInstance(type) as SfRsdData;
	}
	/* Data mapping with name field  */
	for(int k=0; k<length; ++k) {
	  RsdFieldInfo field_info = list[k];
	  if(!field_info.SetValue
	     (data, jdata[field_info.Name], RsdConvertFormat.None)) {
	    failureDatas.Add
	      (new RsdFieldData(data, field_info,
				jdata[field_info.Name].ToString(),
				type.Name));
	  }
	}
	data.Init();
	table.Add(data);
      }
    }

    /// <summary>
    /// Get Field info
    /// </summary>
    /// <param name="table">RSD Table</param>
    /// <return>result Field info</return>
    protected RsdFieldInfo[] GetFields(SfRsdTable table)
    {
      return RsdFieldInfo.GetFields(table.TableType, false, false);
    }
    /// <summary>
    /// Data scheme generation
    /// </summary>
    /// <param name="table">RSD Table</param>
    /// <param name="arrayExtend">Array Feature expansion(true:expansion)</param>
    /// <return>Data scheme</return>
    protected JSONArray GetSchema
      (SfRsdTable table, bool arrayExtend=false)
    {
      JSONArray jschema = new JSONArray();
      RsdFieldInfo[] list = RsdFieldInfo.GetFields
	(table.TableType, false, arrayExtend);
      for(int i=list.Length, j=0; j<i; ++j) {
	// Each name is wrapped in literal quotes before being added.
	jschema.Add("\"" + list[j].Name + "\"");
      }
      return jschema;
    }
    /// <summary>
    /// RSD Data group generation
    /// </summary>
    /// <param name="table">RSD Table</param>
    /// <param name="includeFieldName">Include Field name in the data</param>
    /// <param name="arrayExtend">Array Feature expansion(true:expansion)</param>
    /// <return>Data group</return>
    protected JSONArray GetData
      (SfRsdTable table, bool includeFieldName, bool arrayExtend=false)
    {
      JSONArray jdatas = new JSONArray();
      RsdFieldInfo[] field_infos = RsdFieldInfo.GetFields
	(table.TableType, false, arrayExtend);
      int n = field_infos.Length;
      if(includeFieldName) {
	// GetHeadPosition and GetNext work as a cursor; a position of 0 or less ends the walk.
	for(int pos=table.GetHeadPosition(); pos > 0; ) {
	  JSONClass jdata = new JSONClass();
	  SfRsdData data = table.GetNext(ref pos);
	  for(int i=0; i<n; ++i) {
	    jdata.Add(field_infos[i].Name,
		      field_infos[i].ToJson
		      (data, RsdConvertFormat.IncludeFieldName));
	  }
	  jdatas.Add(jdata);
	}
      }else{
	for(int pos=table.GetHeadPosition(); pos > 0; ) {
	  JSONArray jdata = new JSONArray();
	  SfRsdData data = table.GetNext(ref pos);
	  for(int i=0; i<n; ++i) {
	    jdata.Add(field_infos[i].ToJson
		      (data, RsdConvertFormat.None));
	  }
	  jdatas.Add(jdata);
	}
      }
      return jdatas;
    }

    /// <summary>
    /// Failed data retry
    /// </summary>
    public void RetryFailureData()
    {
      // Retries run in the order the failures were recorded, and the list is not cleared, so
      // calling this again retries every entry.
      foreach(var fdata in failureDatas) {
	fdata.Retry();
      }
    }
  }
}
