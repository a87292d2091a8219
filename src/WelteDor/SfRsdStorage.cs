using System;
using System.Collections.Generic;
using SimpleJSON;

namespace WelteDor
{
  /// <summary>
  /// Storage for Rsd Data
  /// </summary>
  public class SfRsdStorage : IDisposable
  {
    /// <summary>
    /// Type
    /// </summary>
    protected Type		_Type;
    /// <summary>
    /// column info
    /// </summary>
    protected RsdFieldInfo[]	_Columns;
    /// <summary>
    /// mapping array
    /// </summary>
    protected int[]		columnIndex;
    /// <summary>
    /// read_only flag(true:read only)
    /// </summary>
    protected bool		readOnly;
    /// <summary>
    /// exception
    /// </summary>
    public Exception		exception;
    /// <summary>
    /// error record
    /// </summary>
    protected List<RsdFieldData>	failureDatas = new List<RsdFieldData>();

    /// <summary>
    /// Collection Method
    /// </summary>
    public SfRsdStorage(bool readOnly)
    {
      this.readOnly = readOnly;
    }

    public virtual void Dispose()
    {
      // After Dispose, GetColumn and GetColumnIndex would throw on the null column list, while
      // ColumnCount returns 0.
      _Columns = null;
      failureDatas = null;
    }

    /// <summary>
    /// Exist table name confirmation
    /// </summary>
    /// <param name="tablename">talbe name</param>
    /// <return>result(true:exist)</return>
    public virtual bool IsExist(string tablename)
    {
      return false;
    }

    /// <summary>
    /// open
    /// </summary>
    /// <param name="table">Rsd Table</param>
    /// <param name="memo">Memo</param>
    /// <return>result(true:success)</return>
    public virtual bool Open(SfRsdTable table, Dictionary<string, string> memo)
    {
      _Type = table.TableType;
      _Columns = RsdFieldInfo.GetFields(table.TableType, false, false);
      // In read-only mode every column starts unmapped at -1 and memo is ignored; columnIndex is
      // only set up in this branch.
      if(readOnly == true) {
	columnIndex = new int[_Columns.Length];
	for(int i=0; i<_Columns.Length; ++i) {
	  columnIndex[i] = -1;
	}
      }else if(memo != null) {
	for(int i=0; i<_Columns.Length; ++i) {
	  string wText;
	  // Only columns named in memo get a Memo; the others keep what they had.
	  if(memo.TryGetValue(_Columns[i].Name, out wText) != false) {
	    _Columns[i].Memo = wText;
	  }
	}
      }
      return true;
    }

    /// <summary>
    /// get column info
    /// </summary>
    /// <param name="index">index</param>
    /// <return>field info</return>
    public RsdFieldInfo GetColumn(int index)
    {
      // A negative index is not checked here and will throw instead of returning null.
      if(index < _Columns.Length) {
	return _Columns[index];
      }
      return null;
    }
    /// <summary>
    /// get column info
    /// </summary>
    /// <param name="name">field name</param>
    /// <return>field info</return>
    public RsdFieldInfo GetColumn(string name)
    {
      for(int i=_Columns.Length, j=0; j<i; ++j) {
	// The name match is exact and case-sensitive, and the first match wins.
	if(String.Equals(_Columns[j].Name, name) == true) {
	  return _Columns[j];
	}
      }
      return null;
    }

    /// <summary>
    /// get column index
    /// </summary>
    /// <param name="name">field name</param>
    /// <return>index</return>
    public int GetColumnIndex(string name)
    {
      for(int i=_Columns.Length, j=0; j<i; ++j) {
	if(String.Equals(_Columns[j].Name, name) == true) {
	  return j;
	}
      }
      // -1 means no column has that name.
      return -1;
    }

    /// <summary>
    /// get column count
    /// </summary>
    /// <return>column count</return>
    public int ColumnCount
    {
      // Before Open this returns 0 instead of throwing.
      get { return (_Columns != null) ? _Columns.Length : 0; }
    }

    /// <summary>
    /// close
    /// </summary>
    public virtual void Close()
    {}

    /// <summary>
    /// End of data
    /// </summary>
    public virtual bool IsEOF() { return true; }
    /// <summary>
    /// count of columns
    /// </summary>
    /// <return>count</return>
    public virtual int GetColumnCount() { return 0; }
    /// <summary>
    /// read data
    /// </summary>
    /// <param name="columnName">column name</param>
    /// <return>string data</return>
    public virtual string Read(string columnName) { return String.Empty; }
    /// <summary>
    /// read data
    /// </summary>
    /// <param name="index">index</param>
    /// <return>string data</return>
    public virtual string Read(int index) { return String.Empty; }
    /// <summary>
    /// read data
    /// </summary>
    /// <param name="data">data</param>
    public virtual void Read(SfRsdData data){}
    /// <summary>
    /// write data
    /// </summary>
    /// <param name="data">data</param>
    public virtual void Write(SfRsdData data){}

    /// <summary>
    /// Failed data retry
    /// </summary>
    public void RetryFailureData()
    {
      foreach(var fdata in failureDatas) {
	fdata.Retry();
      }
    }
  }
}
