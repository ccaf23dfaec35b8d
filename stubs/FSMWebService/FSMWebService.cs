// Stand-in for the generated proxy of the account and licence web service (a licence server
// that can't be had here). It always refuses: every call fails as a call to an unreachable
// server does, with a WebException, and nothing is ever sent or answered.
using System;
using System.Data;
using System.Net;

namespace MelvoLin.FSMWebService
{
    public class FSMWebService : IDisposable
    {
        private static int Refuse()
        {
            throw new WebException("Unable to connect to the remote server", WebExceptionStatus.ConnectFailure);
        }

        public void Dispose() { }

        public int Ping(ref DateTime dateTimeStamp) { return Refuse(); }

        public int AddLogRecord(int day, int month, int year, string username, string description) { return Refuse(); }
        public int DeleteLogRecord(int id, int day, int month, int year, string username, string description) { return Refuse(); }
        public int EditLogRecord(int id, int day, int month, int year, string username, string description) { return Refuse(); }
        public int GetAllLogRecords(ref DataTable table) { return Refuse(); }

        public int AddProductRecord(string name) { return Refuse(); }
        public int DeleteProductRecord(int id, string name) { return Refuse(); }
        public int EditProductRecord(int id, string name) { return Refuse(); }
        public int GetAllProductRecords(ref DataTable table) { return Refuse(); }
        public int ProductExists(string name, ref bool exists) { return Refuse(); }

        public int AddSystemRecord(string name, string value) { return Refuse(); }
        public int DeleteSystemRecord(int id, string name, string value) { return Refuse(); }
        public int EditSystemRecord(int id, string name, string value) { return Refuse(); }
        public int GetSystemRecord(string name, ref string value) { return Refuse(); }
        public int GetAllSystemRecords(ref DataTable table) { return Refuse(); }

        public int AddVersionRecord(string product, int major, int minor, int day, int month, int year, string installer, string description) { return Refuse(); }
        public int DeleteVersionRecord(int id, string product, int major, int minor, int day, int month, int year, string installer, string description) { return Refuse(); }
        public int EditVersionRecord(int id, string product, int major, int minor, int day, int month, int year, string installer, string description) { return Refuse(); }
        public int GetVersionRecord(string product, ref int major, ref int minor, ref int day, ref int month, ref int year, ref string installer, ref string description) { return Refuse(); }
        public int GetAllVersionRecords(ref DataTable table) { return Refuse(); }

        public int AddFeatureRecord(string name, string description) { return Refuse(); }
        public int DeleteFeatureRecord(int id, string name, string description) { return Refuse(); }
        public int EditFeatureRecord(int id, string name, string description) { return Refuse(); }
        public int GetAllFeatureRecords(ref DataTable table) { return Refuse(); }
        public int GetFeatureRecordForID(int id, ref string name, ref string description) { return Refuse(); }

        public int AddUserFeatureRecord(int userId, int featureId, int count) { return Refuse(); }
        public int DeleteUserFeatureRecord(int id, int userId, int featureId, int count) { return Refuse(); }
        public int EditUserFeatureRecord(int id, int userId, int featureId, int count) { return Refuse(); }
        public int EditUserFeatureRecord2(int userId, int featureId, int count) { return Refuse(); }
        public int GetAllUserFeatureRecords(ref DataTable table) { return Refuse(); }
        public int GetAllUserFeatureRecordsForID(int userId, ref DataTable table) { return Refuse(); }

        public int AddUserRecord(string email, string password, string realName, string access, string company, string address1, string address2, string postCode, string county, string country, string telephone, string mobile) { return Refuse(); }
        public int DeleteUserRecord(int id, string email, string password, string realName, string access, string company, string address1, string address2, string postCode, string county, string country, string telephone, string mobile) { return Refuse(); }
        public int EditUserRecord(int id, string email, string password, string realName, string access, string company, string address1, string address2, string postCode, string county, string country, string telephone, string mobile) { return Refuse(); }
        public int EditUserRecord2(string oldEmail, string oldPassword, string email, string password, string realName, string access, string company, string address1, string address2, string postCode, string county, string country, string telephone, string mobile) { return Refuse(); }
        public int GetUserRecord(ref string email, ref string password, ref int id, ref string realName, ref string access, ref string company, ref string address1, ref string address2, ref string postCode, ref string county, ref string country, ref string telephone, ref string mobile) { return Refuse(); }
        public int GetAllUserRecords(ref DataTable table) { return Refuse(); }
        public string UpdateUP(int id, string email, string password) { throw new WebException("Unable to connect to the remote server", WebExceptionStatus.ConnectFailure); }
        public int UserExists(string email, string password, ref bool exists) { return Refuse(); }
    }
}
