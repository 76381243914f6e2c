using System;
using DbMaintenanceDataProtocols;

namespace DbMaintenancePlugin
{
    /// <summary>
    /// Carries out the maintenance requests: each connects to the server named in the request,
    /// does its work through a DatabaseUpdater and reports the error met, if any.
    /// </summary>
    public class DatabaseManager
    {
        /// <summary>
        /// Whether the database exists and, when it does, holds every table and column of the schema.
        /// </summary>
        public CheckDatabaseReturn CheckDatabase(CheckDatabase data)
        {
            var result = new CheckDatabaseReturn();
            Run(data, result, delegate(DatabaseUpdater updater)
            {
                result.DatabaseExists = updater.CheckIfDatabaseExists(data.DatabaseName);
                if (result.DatabaseExists)
                {
                    updater.UseDatabase(data.DatabaseName);
                    result.StructureOk = updater.CheckDatabaseStructure();
                }
            });
            return result;
        }

        /// <summary>
        /// Creates the database and its tables.
        /// </summary>
        public CreateDatabaseReturn CreateDatabase(CreateDatabase data)
        {
            var result = new CreateDatabaseReturn();
            Run(data, result, delegate(DatabaseUpdater updater)
            {
                if (updater.CreateDatabase(data.DatabaseName) != 0)
                {
                    Fail(result, ErrorType.CannotCreateDatabase);
                    return;
                }
                updater.UseDatabase(data.DatabaseName);
                if (updater.CreateDatabaseStructure(data.DatabaseName) != 0)
                    Fail(result, ErrorType.CannotCreateDatabaseStructure);
            });
            return result;
        }

        /// <summary>
        /// Adds the tables and columns of the schema that the database lacks.
        /// </summary>
        public UpdateDatabaseReturn UpdateDatabase(UpdateDatabase data)
        {
            var result = new UpdateDatabaseReturn();
            Run(data, result, delegate(DatabaseUpdater updater)
            {
                if (!updater.CheckIfDatabaseExists(data.DatabaseName))
                {
                    Fail(result, ErrorType.DatabaseNotFound);
                    return;
                }
                updater.UseDatabase(data.DatabaseName);
                if (!updater.UpdateDatabaseStructure(data.DatabaseName))
                    Fail(result, ErrorType.CannotUpdateTable);
            });
            return result;
        }

        public DeleteDatabaseReturn DeleteDatabase(DeleteDatabase data)
        {
            var result = new DeleteDatabaseReturn();
            Run(data, result, delegate(DatabaseUpdater updater)
            {
                if (!updater.DeleteDatabase(data.DatabaseName))
                    Fail(result, ErrorType.CannotDeleteDatabase);
            });
            return result;
        }

        public CompactDatabaseReturn CompactDatabase(CompactDatabase data)
        {
            var result = new CompactDatabaseReturn();
            Run(data, result, delegate(DatabaseUpdater updater)
            {
                if (!updater.CompactDatabase(data.DatabaseName))
                    Fail(result, ErrorType.CannotCompactDatabase);
            });
            return result;
        }

        /// <summary>
        /// Connects to the server of the request, runs the work and disconnects.
        /// </summary>
        static void Run(MaintenanceDPBase data, MaintenanceDPReturnBase result, Action<DatabaseUpdater> work)
        {
            var updater = new DatabaseUpdater();
            if (!updater.ConnectToServer(data))
            {
                Fail(result, ErrorType.CannotConnectToServer);
                return;
            }
            try
            {
                work(updater);
            }
            finally
            {
                updater.DisconnectFromServer();
            }
        }

        static void Fail(MaintenanceDPReturnBase result, ErrorType error)
        {
            result.ErrorEncountered = true;
            result.ErrorType = error;
        }
    }
}
