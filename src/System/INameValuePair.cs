/*
 * Mutable name/value string pair contract, implemented by NameValuePair.
 */
namespace System
{
    public interface INameValuePair
    {
        string Name { get; set; }
        string Value { get; set; }
    }
}
