using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace MyDBTools
{
    public class DBBaseTool
    {
        public class ParameterCollection : List<SqlParameter>
        {
        }
    }

    /// <summary>SQL Server access through the connection string "TMAccSys" of Web.config.</summary>
    public class DBSQLTool : DBBaseTool
    {
        private static string ConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["TMAccSys"].ConnectionString; }
        }

        public static SqlParameter GetSqlParameter(string parName, object parValue, SqlDbType parType)
        {
            SqlParameter objParam = new SqlParameter(parName, parType);
            objParam.Value = parValue ?? DBNull.Value;
            return objParam;
        }

        /// <summary>Runs the SQL, in the given transaction when there is one; returns the rows affected.</summary>
        public static int GetDBExec(string parSql, ParameterCollection parParams, SqlConnection parConn = null, SqlTransaction parTrans = null)
        {
            return Run(parSql, parParams, parConn, parTrans, cmd => cmd.ExecuteNonQuery());
        }

        /// <summary>The rows of the SQL, read on the given connection, or on its own one when that is null.</summary>
        public static DataTable GetDBTable(string parSql, ParameterCollection parParams, ref SqlConnection parConn, ref SqlTransaction parTrans)
        {
            DataTable objDT = new DataTable();
            Run(parSql, parParams, parConn, parTrans, cmd => new SqlDataAdapter(cmd).Fill(objDT));
            return objDT;
        }

        public static DataTable GetDBTable(string parSql, ParameterCollection parParams)
        {
            SqlConnection objConn = null;
            SqlTransaction objTrans = null;
            return GetDBTable(parSql, parParams, ref objConn, ref objTrans);
        }

        /// <summary>Opens a connection and begins a transaction on it.</summary>
        public static void CheckConnection(ref SqlConnection parConn, ref SqlTransaction parTrans)
        {
            parConn = new SqlConnection(ConnectionString);
            parConn.Open();
            parTrans = parConn.BeginTransaction();
        }

        public static void CloseCn(ref SqlConnection parConn, ref SqlTransaction parTrans)
        {
            if (parTrans != null) parTrans.Dispose();
            if (parConn != null) parConn.Close();
            parTrans = null;
            parConn = null;
        }

        private static int Run(string parSql, ParameterCollection parParams, SqlConnection parConn, SqlTransaction parTrans, Func<SqlCommand, int> parAction)
        {
            bool blnOwnConn = parConn == null;
            if (blnOwnConn)
            {
                parConn = new SqlConnection(ConnectionString);
                parConn.Open();
            }
            try
            {
                using (SqlCommand cmd = new SqlCommand(parSql, parConn, parTrans))
                {
                    if (parParams != null) cmd.Parameters.AddRange(parParams.ToArray());
                    try
                    {
                        return parAction(cmd);
                    }
                    finally
                    {
                        // A parameter can belong to one command at a time: the caller may pass it again.
                        cmd.Parameters.Clear();
                    }
                }
            }
            finally
            {
                if (blnOwnConn) parConn.Close();
            }
        }
    }
}
