namespace SOLNOTO.COMMONLIB
{
	/// <summary>
	/// Identifiers of the stored procedures.
	/// </summary>
    public enum Predicates
    {
        /// <summary>
        /// Gets all values within a table
        /// </summary>
        /// <remarks>
        /// <para>No parameters are required for this procedure </para>
        /// </remarks>
        /// <example>
        /// This example demonstrates how to call this procedure.
        /// <code>
        /// DataAccess o_dataAccess = new DataAccess(DataAccess.Target.User);
        /// o_dataAccess.ExecuteProcedure( (int) Predicates.CategoriesGetAll );
        /// o_dataAccess.Disconnect();
        /// </code>
        /// </example>
        CategoriesGetAll = 0,

        /// <summary>
        /// Check for unique field Name of table Categories when inserting
        /// </summary>
        IsUniqueCategoryName = 1,

        /// <summary>
        /// Insert a new record or update an existing record of a table Categories
        /// </summary>
        CategoriesPersist = 2
    }
}
