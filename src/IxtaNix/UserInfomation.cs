/*
 * Plain holder for a user's name, phone, username, password, email and address strings.
 */
namespace IxtaNix
{
    public class UserInfomation
    {
        public string _name;
        public string _phone;
        public string _username;
        public string _password;
        public string _email;
        public string _address;
    }
}
