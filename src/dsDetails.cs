namespace QuanoVia
{
	/// <summary>
	/// The typed DataSet of dsDetails.xsd: Service1 fills its Details table.
	/// </summary>
	public class dsDetails : System.Data.DataSet
	{
	}
}
