/*
 * Exposes a SOAP web service over a SQL Server database: the search methods read book rows from
 * DTCatalog, and AcceptDetails writes an order row into DTOrders. All methods share one
 * connection, one data adapter and one typed dataset, which InitializeComponent builds when the
 * constructor runs. Each method puts its own command into the adapter before running it, so the
 * commands built in InitializeComponent are replaced once a method runs. AcceptDetails first calls
 * GenerateOrder, which opens and closes the connection itself, to get the next order number before
 * it opens the connection for the insert.
 */
namespace QuanoVia
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Web;
	using System.Web.Services;
	using System.Data.SqlClient;
	/// <summary>
	/// Summary description for Service1.
	/// </summary>
	[System.Web.Services.WebService(Namespace="http://LocalHost/QuanoVia/",Description="A service displaying catalogs of Galronix Publications")]
	public class Service1 : System.Web.Services.WebService
	{
		private System.Data.SqlClient.SqlCommand sqlSelectCommand1;
		private System.Data.SqlClient.SqlCommand sqlInsertCommand1;
		private System.Data.SqlClient.SqlCommand sqlUpdateCommand1;
		private System.Data.SqlClient.SqlCommand sqlDeleteCommand1;
		/// <summary>
		/// Every command here uses this connection. Its connection string comes from the app
		/// setting read in InitializeComponent, and each web method opens and closes it around its
		/// own query.
		/// </summary>
		private System.Data.SqlClient.SqlConnection sqlConnection1;
		private System.Data.SqlClient.SqlDataAdapter sqlDataAdapter1;
		/// <summary>
		/// Every search and GenerateOrder fill this dataset's Details table. Fill adds rows rather
		/// than clearing the table, so rows from earlier calls on the same instance stay and are
		/// returned too.
		/// </summary>
		private dsDetails dsDetails1;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		public Service1()
		{
			
			// Must run before any web method, since it creates the connection, adapter and dataset
			// that every method uses.
			InitializeComponent();
		}

		/// <summary> 
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			System.Configuration.AppSettingsReader configurationAppSettings = new System.Configuration.AppSettingsReader();
			this.sqlSelectCommand1 = new System.Data.SqlClient.SqlCommand();
			this.sqlInsertCommand1 = new System.Data.SqlClient.SqlCommand();
			this.sqlUpdateCommand1 = new System.Data.SqlClient.SqlCommand();
			this.sqlDeleteCommand1 = new System.Data.SqlClient.SqlCommand();
			this.sqlConnection1 = new System.Data.SqlClient.SqlConnection();
			this.sqlDataAdapter1 = new System.Data.SqlClient.SqlDataAdapter();
			this.dsDetails1 = new QuanoVia.dsDetails();
			((System.ComponentModel.ISupportInitialize)(this.dsDetails1)).BeginInit();
			// 
			// sqlSelectCommand1
			// 
			this.sqlSelectCommand1.CommandText = "SELECT ISBNNo, OrderNo, DateofOrder, CustomerName, CustomerAddress1, CustomerAdd" +
				"ress2, CustomerCity, CustomerState, OrderedBy, Status FROM DTOrders";
			this.sqlSelectCommand1.Connection = this.sqlConnection1;
			// 
			// sqlInsertCommand1
			// 
			this.sqlInsertCommand1.CommandText = @"INSERT INTO DTOrders(ISBNNo, OrderNo, DateofOrder, CustomerName, CustomerAddress1, CustomerAddress2, CustomerCity, CustomerState, OrderedBy, Status) VALUES (@ISBNNo, @OrderNo, @DateofOrder, @CustomerName, @CustomerAddress1, @CustomerAddress2, @CustomerCity, @CustomerState, @OrderedBy, @Status); SELECT ISBNNo, OrderNo, DateofOrder, CustomerName, CustomerAddress1, CustomerAddress2, CustomerCity, CustomerState, OrderedBy, Status FROM DTOrders WHERE (ISBNNo = @ISBNNo) AND (OrderNo = @OrderNo)";
			this.sqlInsertCommand1.Connection = this.sqlConnection1;
			this.sqlInsertCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@ISBNNo", System.Data.SqlDbType.VarChar, 10, "ISBNNo"));
			this.sqlInsertCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@OrderNo", System.Data.SqlDbType.VarChar, 10, "OrderNo"));
			this.sqlInsertCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@DateofOrder", System.Data.SqlDbType.DateTime, 8, "DateofOrder"));
			this.sqlInsertCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@CustomerName", System.Data.SqlDbType.VarChar, 50, "CustomerName"));
			this.sqlInsertCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@CustomerAddress1", System.Data.SqlDbType.VarChar, 50, "CustomerAddress1"));
			this.sqlInsertCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@CustomerAddress2", System.Data.SqlDbType.VarChar, 50, "CustomerAddress2"));
			this.sqlInsertCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@CustomerCity", System.Data.SqlDbType.VarChar, 20, "CustomerCity"));
			this.sqlInsertCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@CustomerState", System.Data.SqlDbType.VarChar, 10, "CustomerState"));
			this.sqlInsertCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@OrderedBy", System.Data.SqlDbType.VarChar, 50, "OrderedBy"));
			this.sqlInsertCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Status", System.Data.SqlDbType.VarChar, 20, "Status"));
			// 
			// sqlUpdateCommand1
			// 
			this.sqlUpdateCommand1.CommandText = @"UPDATE DTOrders SET ISBNNo = @ISBNNo, OrderNo = @OrderNo, DateofOrder = @DateofOrder, CustomerName = @CustomerName, CustomerAddress1 = @CustomerAddress1, CustomerAddress2 = @CustomerAddress2, CustomerCity = @CustomerCity, CustomerState = @CustomerState, OrderedBy = @OrderedBy, Status = @Status WHERE (ISBNNo = @Original_ISBNNo) AND (OrderNo = @Original_OrderNo) AND (CustomerAddress1 = @Original_CustomerAddress1) AND (CustomerAddress2 = @Original_CustomerAddress2 OR @Original_CustomerAddress2 IS NULL AND CustomerAddress2 IS NULL) AND (CustomerCity = @Original_CustomerCity) AND (CustomerName = @Original_CustomerName) AND (CustomerState = @Original_CustomerState) AND (DateofOrder = @Original_DateofOrder) AND (OrderedBy = @Original_OrderedBy) AND (Status = @Original_Status); SELECT ISBNNo, OrderNo, DateofOrder, CustomerName, CustomerAddress1, CustomerAddress2, CustomerCity, CustomerState, OrderedBy, Status FROM DTOrders WHERE (ISBNNo = @ISBNNo) AND (OrderNo = @OrderNo)";
			this.sqlUpdateCommand1.Connection = this.sqlConnection1;
			this.sqlUpdateCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@ISBNNo", System.Data.SqlDbType.VarChar, 10, "ISBNNo"));
			this.sqlUpdateCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@OrderNo", System.Data.SqlDbType.VarChar, 10, "OrderNo"));
			this.sqlUpdateCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@DateofOrder", System.Data.SqlDbType.DateTime, 8, "DateofOrder"));
			this.sqlUpdateCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@CustomerName", System.Data.SqlDbType.VarChar, 50, "CustomerName"));
			this.sqlUpdateCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@CustomerAddress1", System.Data.SqlDbType.VarChar, 50, "CustomerAddress1"));
			this.sqlUpdateCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@CustomerAddress2", System.Data.SqlDbType.VarChar, 50, "CustomerAddress2"));
			this.sqlUpdateCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@CustomerCity", System.Data.SqlDbType.VarChar, 20, "CustomerCity"));
			this.sqlUpdateCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@CustomerState", System.Data.SqlDbType.VarChar, 10, "CustomerState"));
			this.sqlUpdateCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@OrderedBy", System.Data.SqlDbType.VarChar, 50, "OrderedBy"));
			this.sqlUpdateCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Status", System.Data.SqlDbType.VarChar, 20, "Status"));
			this.sqlUpdateCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Original_ISBNNo", System.Data.SqlDbType.VarChar, 10, System.Data.ParameterDirection.Input, false, 0, 0, "ISBNNo", System.Data.DataRowVersion.Original, null));
			this.sqlUpdateCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Original_OrderNo", System.Data.SqlDbType.VarChar, 10, System.Data.ParameterDirection.Input, false, 0, 0, "OrderNo", System.Data.DataRowVersion.Original, null));
			this.sqlUpdateCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Original_CustomerAddress1", System.Data.SqlDbType.VarChar, 50, System.Data.ParameterDirection.Input, false, 0, 0, "CustomerAddress1", System.Data.DataRowVersion.Original, null));
			this.sqlUpdateCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Original_CustomerAddress2", System.Data.SqlDbType.VarChar, 50, System.Data.ParameterDirection.Input, false, 0, 0, "CustomerAddress2", System.Data.DataRowVersion.Original, null));
			this.sqlUpdateCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Original_CustomerCity", System.Data.SqlDbType.VarChar, 20, System.Data.ParameterDirection.Input, false, 0, 0, "CustomerCity", System.Data.DataRowVersion.Original, null));
			this.sqlUpdateCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Original_CustomerName", System.Data.SqlDbType.VarChar, 50, System.Data.ParameterDirection.Input, false, 0, 0, "CustomerName", System.Data.DataRowVersion.Original, null));
			this.sqlUpdateCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Original_CustomerState", System.Data.SqlDbType.VarChar, 10, System.Data.ParameterDirection.Input, false, 0, 0, "CustomerState", System.Data.DataRowVersion.Original, null));
			this.sqlUpdateCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Original_DateofOrder", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, false, 0, 0, "DateofOrder", System.Data.DataRowVersion.Original, null));
			this.sqlUpdateCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Original_OrderedBy", System.Data.SqlDbType.VarChar, 50, System.Data.ParameterDirection.Input, false, 0, 0, "OrderedBy", System.Data.DataRowVersion.Original, null));
			this.sqlUpdateCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Original_Status", System.Data.SqlDbType.VarChar, 20, System.Data.ParameterDirection.Input, false, 0, 0, "Status", System.Data.DataRowVersion.Original, null));
			// 
			// sqlDeleteCommand1
			// 
			this.sqlDeleteCommand1.CommandText = "DELETE FROM DTOrders WHERE (ISBNNo = @Original_ISBNNo) AND (OrderNo = @Original_O" +
				"rderNo) AND (CustomerAddress1 = @Original_CustomerAddress1) AND (CustomerAddres" +
				"s2 = @Original_CustomerAddress2 OR @Original_CustomerAddress2 IS NULL AND Custo" +
				"merAddress2 IS NULL) AND (CustomerCity = @Original_CustomerCity) AND (CustomerN" +
				"ame = @Original_CustomerName) AND (CustomerState = @Original_CustomerState) AND " +
				"(DateofOrder = @Original_DateofOrder) AND (OrderedBy = @Original_OrderedBy) AND " +
				"(Status = @Original_Status)";
			this.sqlDeleteCommand1.Connection = this.sqlConnection1;
			this.sqlDeleteCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Original_ISBNNo", System.Data.SqlDbType.VarChar, 10, System.Data.ParameterDirection.Input, false, 0, 0, "ISBNNo", System.Data.DataRowVersion.Original, null));
			this.sqlDeleteCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Original_OrderNo", System.Data.SqlDbType.VarChar, 10, System.Data.ParameterDirection.Input, false, 0, 0, "OrderNo", System.Data.DataRowVersion.Original, null));
			this.sqlDeleteCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Original_CustomerAddress1", System.Data.SqlDbType.VarChar, 50, System.Data.ParameterDirection.Input, false, 0, 0, "CustomerAddress1", System.Data.DataRowVersion.Original, null));
			this.sqlDeleteCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Original_CustomerAddress2", System.Data.SqlDbType.VarChar, 50, System.Data.ParameterDirection.Input, false, 0, 0, "CustomerAddress2", System.Data.DataRowVersion.Original, null));
			this.sqlDeleteCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Original_CustomerCity", System.Data.SqlDbType.VarChar, 20, System.Data.ParameterDirection.Input, false, 0, 0, "CustomerCity", System.Data.DataRowVersion.Original, null));
			this.sqlDeleteCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Original_CustomerName", System.Data.SqlDbType.VarChar, 50, System.Data.ParameterDirection.Input, false, 0, 0, "CustomerName", System.Data.DataRowVersion.Original, null));
			this.sqlDeleteCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Original_CustomerState", System.Data.SqlDbType.VarChar, 10, System.Data.ParameterDirection.Input, false, 0, 0, "CustomerState", System.Data.DataRowVersion.Original, null));
			this.sqlDeleteCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Original_DateofOrder", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, false, 0, 0, "DateofOrder", System.Data.DataRowVersion.Original, null));
			this.sqlDeleteCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Original_OrderedBy", System.Data.SqlDbType.VarChar, 50, System.Data.ParameterDirection.Input, false, 0, 0, "OrderedBy", System.Data.DataRowVersion.Original, null));
			this.sqlDeleteCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Original_Status", System.Data.SqlDbType.VarChar, 20, System.Data.ParameterDirection.Input, false, 0, 0, "Status", System.Data.DataRowVersion.Original, null));
			// 
			// sqlConnection1
			// 
			this.sqlConnection1.ConnectionString = ((string)(configurationAppSettings.GetValue("sqlConnection1.ConnectionString", typeof(string))));
			// 
			// sqlDataAdapter1
			// 
			this.sqlDataAdapter1.DeleteCommand = this.sqlDeleteCommand1;
			this.sqlDataAdapter1.InsertCommand = this.sqlInsertCommand1;
			this.sqlDataAdapter1.SelectCommand = this.sqlSelectCommand1;
			this.sqlDataAdapter1.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
																									   new System.Data.Common.DataTableMapping("Table", "DTOrders", new System.Data.Common.DataColumnMapping[] {
																																																				  new System.Data.Common.DataColumnMapping("ISBNNo", "ISBNNo"),
																																																				  new System.Data.Common.DataColumnMapping("OrderNo", "OrderNo"),
																																																				  new System.Data.Common.DataColumnMapping("DateofOrder", "DateofOrder"),
																																																				  new System.Data.Common.DataColumnMapping("CustomerName", "CustomerName"),
																																																				  new System.Data.Common.DataColumnMapping("CustomerAddress1", "CustomerAddress1"),
																																																				  new System.Data.Common.DataColumnMapping("CustomerAddress2", "CustomerAddress2"),
																																																				  new System.Data.Common.DataColumnMapping("CustomerCity", "CustomerCity"),
																																																				  new System.Data.Common.DataColumnMapping("CustomerState", "CustomerState"),
																																																				  new System.Data.Common.DataColumnMapping("OrderedBy", "OrderedBy"),
																																																				  new System.Data.Common.DataColumnMapping("Status", "Status")})});
			this.sqlDataAdapter1.UpdateCommand = this.sqlUpdateCommand1;
			// 
			// dsDetails1
			// 
			this.dsDetails1.DataSetName = "dsDetails";
			this.dsDetails1.Locale = new System.Globalization.CultureInfo("en-US");
			this.dsDetails1.Namespace = "http://www.tempuri.org/dsDetails.xsd";
			((System.ComponentModel.ISupportInitialize)(this.dsDetails1)).EndInit();

		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components starts as null and is never assigned in this class, so this call normally
			// just passes disposal on to the base class.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);		
		}

		[WebMethod(Description="This method accepts the details of Customer who opt  for a book published by Galronix Publications")]
		public string AcceptDetails(string ISBN, string  DateOrder, string CustName, string CustAddr1, string CustAddr2, string CustCity,
				string CustState, string OrdBy, string OrdStat, string CardType, string CardNum)
		{	
			string strError = "";
			
			string orderno;
			
			// Runs before the try block, so a failure here reaches the caller as an exception
			// instead of the returned message. It also leaves the connection closed for the insert
			// below.
			orderno=GenerateOrder();
			
			// The VALUES list is positional, so its twelve parameters must match the DTOrders
			// columns in table order, including the card type and card number columns.
			string strSql = "Insert Into DTOrders Values( @IN, @ON, @DO, @CN, @CA1, @CA2, @CC, @CS, @OB, @ST, @CT, @CCN)";

		
		
			SqlCommand MySqlCommand;
			try
			{
						
				MySqlCommand = new SqlCommand(strSql,sqlConnection1);
				
				// Replaces the insert command on the shared adapter. The command is run directly
				// below, not through an adapter update.
				sqlDataAdapter1.InsertCommand = MySqlCommand;
				sqlDataAdapter1.InsertCommand.Parameters.Add("@IN", SqlDbType.Char,10).Value = ISBN;
				sqlDataAdapter1.InsertCommand.Parameters.Add("@ON", SqlDbType.VarChar, 10).Value = orderno.Trim();	
				// .Date drops the time part. Text that does not parse throws, and the catch turns
				// that into the returned message.
				sqlDataAdapter1.InsertCommand.Parameters.Add("@DO", SqlDbType.DateTime,8).Value = Convert.ToDateTime(DateOrder).Date;
				sqlDataAdapter1.InsertCommand.Parameters.Add("@CN", SqlDbType.VarChar,50).Value = CustName;
				sqlDataAdapter1.InsertCommand.Parameters.Add("@CA1", SqlDbType.VarChar, 50).Value = CustAddr1;
				sqlDataAdapter1.InsertCommand.Parameters.Add("@CA2", SqlDbType.VarChar, 50).Value = CustAddr2;
				sqlDataAdapter1.InsertCommand.Parameters.Add("@CC", SqlDbType.VarChar,20).Value = CustCity;
				sqlDataAdapter1.InsertCommand.Parameters.Add("@CS", SqlDbType.VarChar, 10).Value = CustState;
				sqlDataAdapter1.InsertCommand.Parameters.Add("@OB", SqlDbType.VarChar, 50).Value = OrdBy;
				sqlDataAdapter1.InsertCommand.Parameters.Add("@ST", SqlDbType.VarChar, 20).Value = OrdStat;
				sqlDataAdapter1.InsertCommand.Parameters.Add("@CT",SqlDbType.Char,10).Value = CardType;
				// Keeps the last four characters and pads with asterisks back to the original
				// length, so 4111222233334444 becomes twelve asterisks followed by 4444. A string
				// of four characters or fewer is stored unchanged, and a null card number stays
				// null.
				sqlDataAdapter1.InsertCommand.Parameters.Add("@CCN",SqlDbType.VarChar,20).Value = CardNum?.Substring(Math.Max(0, CardNum.Length - 4)).PadLeft(CardNum.Length, '*');
				
			// GenerateOrder closed the connection, so it is normally closed here. The check avoids
			// an exception from opening a connection that is already open.
			if(sqlConnection1.State == System.Data.ConnectionState.Closed)
					sqlConnection1.Open();
				
				sqlDataAdapter1.InsertCommand.ExecuteNonQuery();
				
						
			}
			catch (Exception ex)
			{
				strError = ex.Message;
			}
			finally
			{
				// Runs on success and on failure, so the shared connection is always left closed
				// for the next call.
				sqlConnection1.Close();
			}
			
			string Message;
			// An empty error string means the insert ran without throwing. Any text in it means
			// the insert failed.
			if(strError.Length != 0)
				Message = "Record Not Inserted due to the following reason: \n" + strError; 
			else
                Message = "Record Inserted!!";
		
			return Message;
		}
		
		[WebMethod(Description="This method searches for the details of all books published by Galronix Publications.")]
		public System.Data.DataSet SearchALL()
		{
			string  strSql = "Select * from DTCatalog";
			SqlCommand MySqlCommand = new SqlCommand(strSql,sqlConnection1);
			sqlDataAdapter1.SelectCommand = MySqlCommand;
			sqlConnection1.Open();
			// ExecuteNonQuery runs the select once without reading any rows. Fill then runs it
			// again and loads the results.
			sqlDataAdapter1.SelectCommand.ExecuteNonQuery();
			// Loads every catalog row into the Details table, and the whole dataset is returned.
			sqlDataAdapter1.Fill(dsDetails1,"Details");
			sqlConnection1.Close();
			return dsDetails1;	
		}

		[WebMethod(Description="This method searches for the details of the book based on the  ISBN Number of the book")]
		public System.Data.DataSet SrchISBN(string ISBN)
		{
								
			string  strSql = "Select * from DTCatalog where ISBNNo = @ISB";
			SqlCommand MySqlCommand = new SqlCommand(strSql,sqlConnection1);
			sqlDataAdapter1.SelectCommand = MySqlCommand;
			// Only rows whose ISBNNo equals the given value are added. An ISBN that matches
			// nothing adds no rows.
			sqlDataAdapter1.SelectCommand.Parameters.Add("@ISB",SqlDbType.Char,10).Value = ISBN;
			sqlConnection1.Open();
			sqlDataAdapter1.SelectCommand.ExecuteNonQuery();
			sqlDataAdapter1.Fill(dsDetails1,"Details");
			sqlConnection1.Close();
			return dsDetails1;	
		}

		[WebMethod(Description="This method searches for the details of the book based on the  the name of the Author")]
		public System.Data.DataSet SrchAuthor(string Author)
		{
			
			string  strSql = "Select * from DTCatalog where Author = @AU";
			SqlCommand MySqlCommand = new SqlCommand(strSql,sqlConnection1);
			sqlDataAdapter1.SelectCommand = MySqlCommand;
			// Matches the whole author value exactly, not part of it.
			sqlDataAdapter1.SelectCommand.Parameters.Add("@AU",SqlDbType.VarChar,50).Value = Author;
			sqlConnection1.Open();
			sqlDataAdapter1.SelectCommand.ExecuteNonQuery();
			sqlDataAdapter1.Fill(dsDetails1,"Details");
			sqlConnection1.Close();
			return dsDetails1;	
		}
		
		[WebMethod(Description="This method searches for the details of the book based on the  the Catalog of the books")]
		public System.Data.DataSet SrchCategory(string Catalog)
		{
			
			string  strSql = "Select * from DTCatalog where Category = @CA";
			SqlCommand MySqlCommand = new SqlCommand(strSql,sqlConnection1);
			sqlDataAdapter1.SelectCommand = MySqlCommand;
			// The Catalog argument is compared with the Category column.
			sqlDataAdapter1.SelectCommand.Parameters.Add("@CA",SqlDbType.Char,10).Value = Catalog;
			sqlConnection1.Open();
			sqlDataAdapter1.SelectCommand.ExecuteNonQuery();
			sqlDataAdapter1.Fill(dsDetails1,"Details");
			sqlConnection1.Close();
			return dsDetails1;	
		}
		
			[WebMethod(Description="This method searches for the details of the book based on the  the Title of the books")]
		public System.Data.DataSet SrchTitle(string BkTitle)
		{
	
			string  strSql = "Select * from DTCatalog where BookTitle = @BT";
			SqlCommand MySqlCommand = new SqlCommand(strSql,sqlConnection1);
			sqlDataAdapter1.SelectCommand = MySqlCommand;
			// Matches the whole title exactly, with no wildcard search.
			sqlDataAdapter1.SelectCommand.Parameters.Add("@BT",SqlDbType.VarChar,50).Value = BkTitle;
			sqlConnection1.Open();
			sqlDataAdapter1.SelectCommand.ExecuteNonQuery();
			sqlDataAdapter1.Fill(dsDetails1,"Details");
			sqlConnection1.Close();
			return dsDetails1;	
		}

		[WebMethod(Description="This method returns the order number of a customer")]
		public string GenerateOrder()
		{
			// Takes characters 2 through 10 of each OrderNo, which skips the one-letter prefix
			// written below, casts them to int and keeps the largest. Coalesce gives 0 when
			// DTOrders is empty, so the first order becomes O0001.
			string strSql = "Select Coalesce(Max(Cast(Substring(OrderNo, 2, 9) As int)), 0) From DTOrders";
			string strOrder;
			int intOrder;
			
			SqlCommand MySqlCommand = new SqlCommand (strSql,sqlConnection1);
			sqlConnection1.Open();
			sqlDataAdapter1.SelectCommand= MySqlCommand;
			sqlDataAdapter1.Fill(dsDetails1,"Details");
			sqlConnection1.Close();

			// Reads the query's single value from the first row of the shared Details table.
			strOrder = dsDetails1.Tables["Details"].Rows[0][0].ToString();
			intOrder = Convert.ToInt32(strOrder); 
			
			intOrder = intOrder + 1;
		
			// Pads the number to four digits after the O prefix, so 7 becomes O0007, 42 becomes
			// O0042 and 999 becomes O0999. Numbers of 1000 or more are not padded, so 12345
			// becomes O12345.
			if(intOrder > 0 & intOrder <= 9)
				strOrder  = "O000" + Convert.ToString(intOrder);
			else if (intOrder > 9 & intOrder <= 99)
					strOrder = "O00" + Convert.ToString(intOrder);
				else if(intOrder > 99 & intOrder <= 999)	
					strOrder = "O0" + Convert.ToString(intOrder);
				else 
					strOrder = "O" + Convert.ToString(intOrder);
			
			return strOrder;
		}	
		}
}
