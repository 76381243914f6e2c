namespace DbMaintenanceDataProtocols
{
    /// <summary>
	/// Lists an error that may encounter when performing data
    /// maintenance operations.
	/// </summary>
    public enum ErrorType
	{
        /// <summary>
        /// A sql exception has been thrown when connecting to a database
        /// </summary>
        CannotConnectToServer,
        /// <summary>
        /// Indicates that database could not be found on the specified server
        /// </summary>
        DatabaseNotFound,
        /// <summary>
        /// Indicates a general sql exception occurred when attempting to
        /// delete a database.
        /// </summary>
        CannotDeleteDatabase,
        /// <summary>
        /// Indicates a general sql exception occurred when attempting to
        /// create a database.
        /// </summary>
        CannotCreateDatabase,
        /// <summary>
        /// Unable to create database structure. Programatically, this means
        /// that a call to the CreateTableColumn method responsible for 
        /// priming the database structure has thrown a SQLExcepion
        /// </summary>
        CannotCreateDatabaseStructure,
        /// <summary>
        /// General issue creating a table structure in database.
        /// </summary>
        CannotCreateTable,

        /// <summary>
        /// Unable to compare the database structure needed against the 
        /// database structure that resides in the specified server's
        /// database.
        /// </summary>
        CannotUpdateTable,

        /// <summary>
        /// Unable to compact the database
        /// </summary>
        CannotCompactDatabase,
        /// <summary>
        ///  Unable to detach the database
        /// </summary>
        CannotDetachDatabase,
        /// <summary>
        /// With no explicit values, each member's number follows its position, starting at zero
        /// with CannotConnectToServer, which is also the default for an unset ErrorType. Inserting
        /// or reordering members changes the numbers any stored or serialized results carry, so new
        /// members belong at the end.
        /// </summary>
        SourceDatabaseArleadyExists,

        // Names the callers use for the same errors
        ConnectionFailed = CannotConnectToServer,
        UpdateDatabaseFailed = CannotUpdateTable
	}
}
