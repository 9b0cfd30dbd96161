/*
 * Defines an abstract base for remote controllers, with VM and user operations, and a manager that
 * stores factories keyed by their type name. The base connect only records the URL and returns
 * false, so a subclass must override it before test can succeed.
 */
using System.Collections;
using System.Collections.Generic;

namespace RemoteControllUtils
{
    internal class RemoteControllerManager
    {
        public void register(RemoteControllerFactory factory) 
        {
            // If a factory with the same type name is already registered, the new one is ignored
            // and the first one stays.
            if(!mFactories.ContainsKey(factory.getTypeName()))
            {
                mFactories.Add(factory.getTypeName(),factory);
            }
        }

        public void unregister(RemoteControllerFactory factory)
        {

        }
        public void unregister(string typeName)
        {

        }

        Dictionary<string, RemoteControllerFactory> mFactories = new Dictionary<string, RemoteControllerFactory>();

        Dictionary<string, RemoteController> mControllers = new Dictionary<string, RemoteController>();
    }

    public abstract class RemoteController
    {

        public virtual  bool connect(string name, string url, string login, string password)
        {
            mUrl = url;
            return false;
        }

        public virtual bool test(string name, string url, string login, string password)
        {
          
            // Because && short-circuits, disconect runs only after a successful connect. The
            // result is true only if both calls succeed, and connect always receives "test" as the
            // name.
            if( connect("test", url, login, password) && disconect()) return  true;
            return  false;
        }

        public abstract bool disconect();

        public enum ResultsCode
        {
            RC_OK = 0,
            RC_FAILURE = 1
        }

        public string getUrl()
        {
            return mUrl;
        }

        public string geName() { return mName; }

        protected string mUrl;
        /// <summary>
        /// The field is static, so all controller instances share one value, and every constructor
        /// call sets it back to an empty string.
        /// </summary>
        protected static string mName;


        public RemoteController()
        {
            mName = "";
            mUrl = "";
        }

        //vm controls
        public abstract ArrayList getVMList();
        public abstract void PowerOnVM(string vmName);
        public abstract void PowerOffVM(string vmName);
        public abstract void SuspendVM(string vmName);
        public abstract void createVM(VimApi.VirtualMachineConfigSpec vm);
        public abstract int createShapshot(string vmName, string snName, string snDesc, bool memory, bool quiesce);


        //user control
        public abstract void createUser(string login, string Password, string description, bool EnableShellAccess);


    }


}
