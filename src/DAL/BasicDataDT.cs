using System.Data;
using MyDBTools;

namespace DB.BasicData.DAT
{
    /// <summary>Code lists (Code, Name) of the basic data.</summary>
    public class BasicDataDT
    {
        /// <summary>Units.</summary>
        public static DataTable GetDepDT() {
            return DBSQLTool.GetDBTable(" Select depCode As Code, depName As Name From codDep Order By depCode ", null);
        }

        /// <summary>Account kinds.</summary>
        public static DataTable GetAccKindDT() {
            return DBSQLTool.GetDBTable(" Select akdCode As Code, akdName As Name From codAccKind Order By akdCode ", null);
        }

        /// <summary>Budget sources of the version year parCodeVer at level parBgsLevel; the other filters are not used.</summary>
        public static DataTable GetBgtSourceDT(string parBgsCode, string parCodeVer, string parBgsName, string parUpBgsCode, int parBgsLevel,
            string parDepCode, string parPlanCode, string parFilter, string parOrderBy) {
            DBBaseTool.ParameterCollection parArray = new DBBaseTool.ParameterCollection();
            parArray.Add(DBSQLTool.GetSqlParameter("@parCodeVer", parCodeVer, SqlDbType.SmallInt));
            parArray.Add(DBSQLTool.GetSqlParameter("@parBgsLevel", parBgsLevel, SqlDbType.Int));

            return DBSQLTool.GetDBTable(" Select bgsCode As Code, bgsName As Name From codBgtSource Where codCodeVer=@parCodeVer And bgsLevel=@parBgsLevel Order By bgsCode ", parArray);
        }
    }
}
