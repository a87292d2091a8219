using System;
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;

namespace WelteDor
{
  /// <summary>
  /// loader for a JSON file (or JSON text): one object keyed by table class name. A table is either
  /// an array of rows, each an object keyed by column name (the form written by Save), or an object
  /// {"schema": [column names], "datas": [[cells in schema order], ...]}.
  /// </summary>
  public class SfRsdJsonLoader : SfRsdLoader
  {
    /// <summary>
    /// file name (null when made from text)
    /// </summary>
    string filename;
    JSONClass root;
    bool dirty;
    /// <summary>
    /// read-only file found neither on disk nor in Resources: reading a table from it throws
    /// </summary>
    string missing;

    /// <summary>
    /// Collection Method
    /// </summary>
    /// <param name="fileOrText">JSON text (starts with '{'), or a file or Resources name</param>
    /// <param name="readOnly">read_only flag(true:read only)</param>
    public SfRsdJsonLoader(string fileOrText, bool readOnly) : base(readOnly)
    {
      string text = fileOrText.TrimStart('\uFEFF').Trim();
      if(!text.StartsWith("{")) {
	filename = OnDisk(fileOrText);
	text = ReadFile(fileOrText);
	if(text == null && readOnly) {
	  missing = fileOrText;
	}
      }
      root = (String.IsNullOrEmpty(text) ? null : JSON.Parse(text) as JSONClass) ?? new JSONClass();
    }

    /// <summary>
    /// The file as named, with .json or .txt added, or else a TextAsset in a Resources folder.
    /// </summary>
    static string ReadFile(string name)
    {
      foreach(string file in new string[] { name, name + ".json", name + ".txt" }) {
	string found = OnDisk(file);
	if(File.Exists(found)) {
	  return File.ReadAllText(found);
	}
      }
      string ext = Path.GetExtension(name);
      TextAsset asset = Resources.Load<TextAsset>(ext.Length > 0 ? name.Substring(0, name.Length - ext.Length) : name);
      return (asset != null) ? asset.text : null;
    }

    /// <summary>
    /// The path as it stands on disk: each folder and the file are found without regard to case,
    /// as Resources are; a part not found (a file still to be written) stays as named.
    /// </summary>
    static string OnDisk(string path)
    {
      string full = Path.GetFullPath(path);
      string found = Path.GetPathRoot(full);
      foreach(string part in full.Substring(found.Length).Split(Path.DirectorySeparatorChar, StringSplitOptions.RemoveEmptyEntries)) {
	string next = Path.Combine(found, part);
	if(!File.Exists(next) && !Directory.Exists(next) && Directory.Exists(found)) {
	  next = Directory.EnumerateFileSystemEntries(found).FirstOrDefault(e => String.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase)) ?? next;
	}
	found = next;
      }
      return found;
    }

    public override bool IsExist(string tablename)
    {
      return root[tablename] != null;
    }

    public override bool Load(SfRsdTable table)
    {
      if(missing != null) {
	throw new FileNotFoundException("data file not found", missing);
      }
      JSONNode node = root[table.Name];
      if(node is JSONArray) {
	SetData(table, null, node as JSONArray);
	return true;
      }
      if(node is JSONClass && node["datas"] is JSONArray) {
	SetData(table, node["schema"] as JSONArray, node["datas"] as JSONArray);
	return true;
      }
      return false;
    }

    public override bool Save(SfRsdTable table)
    {
      if(readOnly) {
	return false;
      }
      root[table.Name] = GetData(table, true);
      dirty = true;
      return true;
    }

    public override void Dispose()
    {
      if(!readOnly && dirty && filename != null) {
	File.WriteAllText(filename, root.ToString());
	dirty = false;
      }
      base.Dispose();
    }
  }
}
