/*
 * A message code plus payload bytes; the payload is built by createBytes on the first GetBytes
 * call and cached, so later changes to a subclass's fields are not reflected in it.
 */
namespace Renromex.EldeRix
{
    public class Message
    {
        public readonly string Code;

        protected  byte[] bytes;

        protected Message(string code)
        {
            this.Code = code;
        }

        public Message(string code, byte[] data)
        {
            this.Code = code;
            this.bytes = data;
        }

        public byte[] GetBytes()
        {
            if (this.bytes == null)
            {
                this.bytes = this.createBytes();
            }
            return this.bytes;
        }

        protected virtual byte[] createBytes()
        {
            return this.bytes;
        }
    }

}
