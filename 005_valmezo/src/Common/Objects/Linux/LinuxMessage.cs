/*
 * Pairs an id string with an XML string; both are kept exactly as passed to the constructor and
 * can be replaced later through the properties.
 */
using System.Xml.Serialization;
using Dravelin.Valmezo.Client.Common.Objects;
using Dravelin.SharedCore.Utils;



namespace Dravelin.Valmezo.Client.Common.Objects.Linux
{
    internal class LinuxMessage
    {
        private string id;
        private string xmlString;

        public LinuxMessage(string id, string xString)
        {
            this.id = id;
            this.xmlString = xString;
        }

        public string XmlString
        {
            get { return xmlString; }
            set { xmlString = value; }
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }
    }
}
