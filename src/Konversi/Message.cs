/*
 * Message payload types built from the raw argument arrays that socket listeners receive.
 * Message<T> and ErrorMessage read fixed positions from the array, and TechErrorMessage reads a
 * BestHTTP error object.
 */
namespace Konversi {
    public class Message<T> {

        public Message(string name, object[] args) {
            this.eventID = name;

            // Expected order is id, time, from, to, body; each cast throws if the element has a
            // different type, and a shorter array throws on indexing.
            this.id = (string)args[0];
            this.time = (string)args[1];
            this.from = (string)args[2];
            this.to = (args[3] != null ? (string)args[3] : null);
            // The body is the only settable member.
            this.body = (T)args[4];
        }

        public string eventID { get; private set; }

        public string id { get; private set; }

        public string time { get; private set; }

        public string from { get; private set; }

        public string to { get; private set; }

        public T body { get; set; }

        public override string ToString() {
            string fmt = "id: {0}; time: {1}; from: {2}; to: {3}; body: {4}";
            return string.Format(fmt, this.id, this.time, this.from, this.to, this.body);
        }
    }

    public class ErrorMessage {

        public ErrorMessage(string name, object[] args) {
            this.eventID = name;

            this.id = (string)args[0];
            // The error code is kept as a string, such as "not_expected", which ChatRoomRouter
            // compares against.
            this.code = (string)args[1];
            this.message = (string)args[2];
        }

        public string eventID {
            get; private set;
        }

        public string id {
            get; private set;
        }

        public string code {
            get; private set;
        }

        public string message {
            get; private set;
        }

        public override string ToString() {
            string fmt = "id: {0}; code: {1}; message: {2}";
            return string.Format(fmt, this.id, this.code, this.message);
        }
    }

    public class TechErrorMessage {

        public TechErrorMessage(object[] args) {
            BestHTTP.SocketIO.Error err = args[0] as BestHTTP.SocketIO.Error;

            // Reads the numeric code and message from the BestHTTP error at args[0].
            this.code = (int)err.Code;
            this.message = err.Message;
        }

        public int code {
            get; private set;
        }

        public string message {
            get; private set;
        }
    }		
}
