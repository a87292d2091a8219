using System;
using System.IO;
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
    /// Collection Method
    /// </summary>
    /// <param name="fileOrText">JSON text (starts with '{'), or a file or Resources name</param>
    /// <param name="readOnly">read_only flag(true:read only)</param>
    public SfRsdJsonLoader(string fileOrText, bool readOnly) : base(readOnly)
    {
      string text = fileOrText.TrimStart('\uFEFF').Trim();
      if(!text.StartsWith("{")) {
	filename = fileOrText;
	text = ReadFile(fileOrText);
	if(text == null && readOnly) {
	  Console.Write("WARNING: data file '{0}' not found\n", fileOrText);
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
	if(File.Exists(file)) {
	  return File.ReadAllText(file);
	}
      }
      string ext = Path.GetExtension(name);
      TextAsset asset = Resources.Load<TextAsset>(ext.Length > 0 ? name.Substring(0, name.Length - ext.Length) : name);
      return (asset != null) ? asset.text : null;
    }

    public override bool IsExist(string tablename)
    {
      return root[tablename] != null;
    }

    public override bool Load(SfRsdTable table)
    {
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
