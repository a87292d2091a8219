using SimpleJSON;

namespace WelteDor
{
  /// <summary>
  /// RSD Data Manager
  /// </summary>
  public class SfRsdManager
  {
    /// <summary>
    /// Collection Method
    /// </summary>
    public SfRsdManager() {}

    /// <summary>
    /// Read from excel file
    /// </summary>
    /// <param name="filename">file name</param>
    /// <returns>result(true:success)</returns>
    public bool LoadExcel(string filename)
    {
      // The Excel and database methods do nothing and always report success.
      return true;
    }

    /// <summary>
    /// Read from database
    /// </summary>
    /// <param name="servername">Server name</param>
    /// <param name="databasename">database name</param>
    /// <param name="username">user name</param>
    /// <param name="password">password</param>
    /// <param name="rdname">RD name</param>
    /// <param name="format">format</param>
    /// <returns>result(true:success)</returns>
    public bool Load(
      string servername, 
      string databasename, 
      string username, 
      string password, 
      string rdname, 
      RsdTableFormat format)
    {
      // The connection arguments and format are not used; the result is always true.
      return true;
    }

    /// <summary>
    /// Read from JSON or CSV file
    /// </summary>
    /// <param name="filename">file name</param>
    /// <param name="rdname">RD name</param>
    /// <param name="format">format</param>
    /// <returns>result(true:success)</returns>
    public bool Load(string filename, string rdname, RsdTableFormat format)
    {
      return SfRsdTable.Load(filename, format, rdname);
    }

    /// <summary>
    /// Save from database
    /// </summary>
    /// <param name="servername">Server name</param>
    /// <param name="databasename">database name</param>
    /// <param name="username">user name</param>
    /// <param name="password">password</param>
    /// <param name="format">format</param>
    /// <returns>result(true:success)</returns>
    public bool Save(
      string servername, 
      string databasename, 
      string username, 
      string password, 
      RsdTableFormat format)
    {
      // Nothing is written to a database; the result is always true.
      return true;
    }
    /// <summary>
    /// Save from JSON or CSV file
    /// </summary>
    /// <param name="filename">file name</param>
    /// <param name="format">format</param>
    /// <returns>result(true:success)</returns>
    public bool Save(string filename, RsdTableFormat format)
    {
      return SfRsdTable.Save(filename, format);
    }
  }
}
