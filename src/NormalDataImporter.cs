/// <summary>
/// Only sets the report path; every getter keeps the IDataImporter default.
/// </summary>
public class NormalDataImporter : IDataImporter {
    public NormalDataImporter() : base() {
        _path = IBtInitializer.GetReportPath(false);
    }
}
