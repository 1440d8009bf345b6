namespace GALREVAN.SProduction.Entities
{
    /// <summary>
    /// State values of a production.
    /// </summary>
    public static class ProductionState
    {
        public const string Completed = "completed";
    }
}
