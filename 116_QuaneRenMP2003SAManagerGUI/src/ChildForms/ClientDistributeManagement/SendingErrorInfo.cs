/*
 * Immutable record of one failed e-mail send: the error text plus the recipient's name, id and
 * address. A list of these, together with the sent count, is what ShowEMailReport hands to the
 * summary window.
 */
namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientDistributeManagement
{
    public class SendingErrorInfo
    {
        private string error;
        private string name;
        private int id;
        private string email;

        public int Id
        {
            get { return id; }
        }

        public string Error
        {
            get { return error; }
        }

        public string Name 
        {
            get { return name; }
        }
        
        public string Email
        {
            get { return email;}
        }

        public SendingErrorInfo(string error, string name, int id, string email)
        {
            this.error = error;
            this.name = name;
            this.id = id;
            this.email = email;
        }
    }
}
