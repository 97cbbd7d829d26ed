/*
 * Plain name/value holder. The parameterless constructor leaves both strings null, and ToString
 * shows only Value.
 */
namespace System
{
    public class NameValuePair : INameValuePair
    {
        public string Name 
        {
            get;
            set;
        }
        public string Value 
        {
            get;
            set;
        }
        public NameValuePair() { }
        public NameValuePair(string name, string value) 
        {
            this.Name = name;
            this.Value = value;
        }

        /// <summary>
        /// Only Value is returned, so formatting a pair as text hides its Name.
        /// </summary>
        public override string ToString()
        {
            return this.Value;            
        }
    }
}
