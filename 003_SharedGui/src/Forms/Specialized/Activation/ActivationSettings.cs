/*
 * Holds activation options as plain values with no validation or logic; each property just reads
 * or writes its own field. A new instance has local service and online activation on, license
 * update off, and no serial number or service location.
 */
namespace Dravelin.SharedGui.Forms.Specialized.Activation
{
   public class ActivationSettings
   {
      /// <summary>
      /// Both flags start as true, so a caller that changes nothing gets a local, online
      /// activation.
      /// </summary>
      bool            localService = true;
      bool            onlineActivation = true;
      string          serviceLocation;

      string          serialNumber;
      bool            updateLicense;

      public ActivationSettings()
      {
      }

      public bool LocalService
      {
         get
         {
            return localService;
         }
         set
         {
            localService = value;
         }
      }

      public string ServiceLocation
      {
         get
         {
            return serviceLocation;
         }
         set
         {
            serviceLocation = value;
         }
      }

      public bool OnlineActivation
      {
         get
         {
            return onlineActivation;
         }
         set
         {
            onlineActivation = value;
         }
      }

      public string SerialNumber
      {
         get
         {
            return serialNumber;
         }
         set
         {
            serialNumber = value;
         }
      }

      public bool UpdateLicense
      {
         get
         {
            return updateLicense;
         }
         set
         {
            updateLicense = value;
         }
      }
   }
}
