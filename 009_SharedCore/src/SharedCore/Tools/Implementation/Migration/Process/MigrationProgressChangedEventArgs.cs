using System;

namespace Dravelin.SharedCore.Tools.Implementation.Migration.Process
{
    public delegate void MigrationProgressChangedEventHandler(
        Object sender,
        MigrationProgressChangedEventArgs e
    );    
}
