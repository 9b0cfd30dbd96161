/*
 * Internal contract that retrieves a ClientObject and runs a ClientObjectCall that returns an
 * object.
 */
using System;

namespace Dravelin.SharedCore.Serialization
{
    interface IClientObjectController
    {
        ClientObject RetrieveProcessor();
        Object MakeCall(ClientObjectCall coc);
    }
}
