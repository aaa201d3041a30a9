/*
 * File access mode; Read is 0 and therefore the default value.
 */
namespace ES3Internal
{
    public enum ES3FileMode
    {
        Read,
        Write,
        Append
    }
}
