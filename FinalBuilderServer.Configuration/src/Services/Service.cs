/*
 * Plain data holder pairing a service name with a description; both start null and are set only
 * through the properties.
 */
namespace FinalBuilderServer.Configuration.Services
{
    public class Service
    {
        private string _name;
        private string _description;

        public Service()
        {
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
    }
}
