/*
 * Declares a callback that returns the SfRsdLoader for a table name.
 */
namespace WelteDor
{
    public delegate SfRsdLoader FindLoader(string tableName);
}
