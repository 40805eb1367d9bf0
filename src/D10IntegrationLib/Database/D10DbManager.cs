/*
 * Persists configuration and payment records in a local SQLite file whose path is relative to the
 * working directory. The constructor deletes an older database file, ensures the Data directory
 * exists and, only when the database file is missing, creates it along with both tables. One
 * connection lives for the object's lifetime and is opened before and closed after each operation.
 * Configuration is a single D10Config row under a fixed key, saved by reading first to choose
 * insert or update; payment rows are keyed by reference number and pruned after every insert.
 */
using D10IntegrationLib.Utils;
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace D10IntegrationLib.Database
{
    public class D10DbManager
    {
        readonly SQLiteConnection connection;
        /// <summary>
        /// Relative path, so the file lands under the process's current working directory, not
        /// necessarily beside the executable.
        /// </summary>
        readonly string dbName = @"Data\D10API.sqlite";

        public D10DbManager()
        {
            this.connection = new SQLiteConnection("Data Source=" + dbName);

            // Runs during construction, so creating a D10DbManager touches the file system and may
            // create the database.
            InitDatabase();
        }
        /// <summary>
        /// Deletes Data\D10.sqlite, a different file from dbName, on every construction, before
        /// checking for the current database.
        /// </summary>
        private void InitDatabase()
        {
            LogUtil.StepLog("Database > InitDatabase");

            //ESKI DB SILINIYOR...
            FileInfo fi_old = new FileInfo(@"Data\D10.sqlite");
            if (File.Exists(fi_old.FullName))
            {
                File.Delete(fi_old.FullName);
                LogUtil.Info("Old database file deleted.");
            }

            //DB YOLU KONTROL EDILIYOR...
            FileInfo fi = new FileInfo(dbName);
            // fi.Directory is the Data folder resolved against the working directory; it is
            // ensured before the file is created inside it.
            if (!Directory.Exists(fi.Directory.FullName))
            {
                Directory.CreateDirectory(fi.Directory.FullName);
                LogUtil.Info("Database directory created.");
            }

            //DB DOSYASI KONTROL EDILIYOR...
            if (!File.Exists(dbName))
            {
                // Tables are created only together with a new file; an existing file is assumed to
                // hold both tables already.
                SQLiteConnection.CreateFile(dbName);
                LogUtil.Info("Database file created.");

                //TABLO OLUSTURULUYOR...
                CreateDatabaseTables();
                LogUtil.Info("Database tables created.");
            }
        }
        private void CreateDatabaseTables()
        {
            OpenConnection();
            // IF NOT EXISTS makes both statements harmless to rerun; the primary key allows at
            // most one D10 row per reference number.
            using (SQLiteCommand command = new SQLiteCommand("CREATE TABLE IF NOT EXISTS D10 ([RequestReferenceNumber] TEXT PRIMARY KEY NOT NULL, [InsertDate] DATETIME, [BatchNo] TEXT, [StanNo] TEXT, [AcquirerId] TEXT, [PaymentDataList] TEXT)", connection))
            {
                command.ExecuteNonQuery();
            }
            using (SQLiteCommand command = new SQLiteCommand("CREATE TABLE IF NOT EXISTS D10Config ([Key] TEXT PRIMARY KEY NOT NULL, [UpdateDate] DATETIME, [EcrOptions] TEXT, [AcquirerId] TEXT, [HariciCihazUreticiMarkasi] TEXT, [HariciCihazModeli] TEXT, [HariciCihazSeriNumarasi] TEXT, [HariciCihazUygulamaVersiyonu] TEXT)", connection))
            {
                command.ExecuteNonQuery();
            }
            CloseConnection();
        }
        /// <summary>
        /// Opens only when not already open, so every method can call it first without tracking the
        /// shared connection's state.
        /// </summary>
        private void OpenConnection()
        {
            if (connection.State != ConnectionState.Open)
                connection.Open();
        }
        /// <summary>
        /// Closes after each operation, so the next call always reopens; SaveEcrOptions, for
        /// example, opens and closes twice.
        /// </summary>
        private void CloseConnection()
        {
            if (connection.State != ConnectionState.Closed)
                connection.Close();
        }

        /// <summary>
        /// Returns the configuration row stored under "EcrCfgKey", or null when none exists; NULL
        /// columns become null properties.
        /// </summary>
        public D10Config GetEcrOptions()
        {
            LogUtil.StepLog("Database > GetEcrOptions");

            D10Config entity = null;
            OpenConnection();
            using (SQLiteCommand command = new SQLiteCommand("SELECT * FROM D10Config WHERE Key = @Key", connection))
            {
                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
                {
                    // Adding the parameter after the adapter is built still works, because Fill
                    // runs this same command object.
                    command.Parameters.AddWithValue("@Key", "EcrCfgKey");
                    DataTable dtRecords = new DataTable();
                    adapter.Fill(dtRecords);

                    if (dtRecords.Rows.Count > 0)
                    {
                        DataRow row = dtRecords.Rows[0];

                        entity = new D10Config();
                        entity.Key = row["Key"].ToString();
                        // The DATETIME value is unboxed to DateTime; a NULL column maps to null
                        // instead of failing the cast.
                        entity.UpdateDate = row["UpdateDate"] == DBNull.Value ? null : (DateTime?)row["UpdateDate"];
                        entity.EcrOptions = row["EcrOptions"] == DBNull.Value ? null : row["EcrOptions"].ToString();
                        entity.AcquirerId = row["AcquirerId"] == DBNull.Value ? null : row["AcquirerId"].ToString();
                        entity.HariciCihazUreticiMarkasi = row["HariciCihazUreticiMarkasi"] == DBNull.Value ? null : row["HariciCihazUreticiMarkasi"].ToString();
                        entity.HariciCihazModeli = row["HariciCihazModeli"] == DBNull.Value ? null : row["HariciCihazModeli"].ToString();
                        entity.HariciCihazSeriNumarasi = row["HariciCihazSeriNumarasi"] == DBNull.Value ? null : row["HariciCihazSeriNumarasi"].ToString();
                        entity.HariciCihazUygulamaVersiyonu = row["HariciCihazUygulamaVersiyonu"] == DBNull.Value ? null : row["HariciCihazUygulamaVersiyonu"].ToString();
                    }
                }
            }
            CloseConnection();

            return entity;
        }
        /// <summary>
        /// Upsert done as a read followed by an insert or an update; the stored key is always
        /// "EcrCfgKey", whatever entity.Key holds.
        /// </summary>
        public void SaveEcrOptions(D10Config entity)
        {
            LogUtil.StepLog("Database > SaveEcrOptions");

            if (GetEcrOptions() == null)
            {
                InsertD10Config(entity);
            }
            else
            {
                UpdateD10Config(entity);
            }

            LogUtil.Info("SavedEcrOptions: " + entity.EcrOptions);
        }
        private void InsertD10Config(D10Config entity)
        {
            LogUtil.StepLog("Database > InsertD10Config");
            OpenConnection();
            using (SQLiteCommand command = new SQLiteCommand("INSERT INTO D10Config (Key, UpdateDate, EcrOptions, AcquirerId, HariciCihazUreticiMarkasi, HariciCihazModeli, HariciCihazSeriNumarasi, HariciCihazUygulamaVersiyonu)" +
                                                                        "VALUES (@Key, @UpdateDate, @EcrOptions, @AcquirerId, @HariciCihazUreticiMarkasi, @HariciCihazModeli, @HariciCihazSeriNumarasi, @HariciCihazUygulamaVersiyonu)", connection))
            {
                // A fixed key keeps D10Config at one row; entity.Key is never written.
                command.Parameters.AddWithValue("@Key", "EcrCfgKey");
                command.Parameters.AddWithValue("@UpdateDate", entity.UpdateDate);
                command.Parameters.AddWithValue("@EcrOptions", entity.EcrOptions);
                command.Parameters.AddWithValue("@AcquirerId", entity.AcquirerId);
                command.Parameters.AddWithValue("@HariciCihazUreticiMarkasi", entity.HariciCihazUreticiMarkasi);
                command.Parameters.AddWithValue("@HariciCihazModeli", entity.HariciCihazModeli);
                command.Parameters.AddWithValue("@HariciCihazSeriNumarasi", entity.HariciCihazSeriNumarasi);
                command.Parameters.AddWithValue("@HariciCihazUygulamaVersiyonu", entity.HariciCihazUygulamaVersiyonu);

                command.ExecuteNonQuery();
            }
            CloseConnection();
        }
        private void UpdateD10Config(D10Config entity)
        {
            LogUtil.StepLog("Database > UpdateD10Config");
            OpenConnection();

            using (SQLiteCommand command = new SQLiteCommand("UPDATE D10Config " +
                                                                "SET UpdateDate                    = @UpdateDate, " +
                                                                "      EcrOptions                    = @EcrOptions, " +
                                                                "      AcquirerId                    = @AcquirerId, " +
                                                                "      HariciCihazUreticiMarkasi     = @HariciCihazUreticiMarkasi, " +
                                                                "      HariciCihazModeli             = @HariciCihazModeli, " +
                                                                "      HariciCihazSeriNumarasi       = @HariciCihazSeriNumarasi, " +
                                                                "      HariciCihazUygulamaVersiyonu  = @HariciCihazUygulamaVersiyonu " +
                                                                "WHERE Key = @Key", connection))
            {
                command.Parameters.AddWithValue("@Key", "EcrCfgKey");
                command.Parameters.AddWithValue("@UpdateDate", entity.UpdateDate);
                command.Parameters.AddWithValue("@EcrOptions", entity.EcrOptions);
                command.Parameters.AddWithValue("@AcquirerId", entity.AcquirerId);
                command.Parameters.AddWithValue("@HariciCihazUreticiMarkasi", entity.HariciCihazUreticiMarkasi);
                command.Parameters.AddWithValue("@HariciCihazModeli", entity.HariciCihazModeli);
                command.Parameters.AddWithValue("@HariciCihazSeriNumarasi", entity.HariciCihazSeriNumarasi);
                command.Parameters.AddWithValue("@HariciCihazUygulamaVersiyonu", entity.HariciCihazUygulamaVersiyonu);

                command.ExecuteNonQuery();
            }
            CloseConnection();
        }

        /// <summary>
        /// Looks up one payment record by reference number; returns null when none matches, and the
        /// primary key rules out more than one.
        /// </summary>
        public D10 GetPaymentData(string rrn)
        {
            LogUtil.StepLog("Database > GetPaymentData");
            
            D10 entity = null;
            OpenConnection();
            using (SQLiteCommand command = new SQLiteCommand("SELECT * FROM D10 WHERE RequestReferenceNumber=@RequestReferenceNumber", connection))
            {
                command.Parameters.AddWithValue("@RequestReferenceNumber", rrn);

                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
                {
                    DataTable dtRecords = new DataTable();
                    adapter.Fill(dtRecords);

                    if (dtRecords.Rows.Count > 0)
                    {
                        DataRow row = dtRecords.Rows[0];

                        entity = new D10();
                        entity.RequestReferenceNumber = row["RequestReferenceNumber"].ToString();
                        entity.InsertDate = row["InsertDate"] == DBNull.Value ? null : (DateTime?)row["InsertDate"];
                        entity.BatchNo = row["BatchNo"] == DBNull.Value ? null : row["BatchNo"].ToString();
                        entity.StanNo = row["StanNo"] == DBNull.Value ? null : row["StanNo"].ToString();
                        entity.AcquirerId = row["AcquirerId"] == DBNull.Value ? null : row["AcquirerId"].ToString();
                        entity.PaymentDataList = row["PaymentDataList"] == DBNull.Value ? null : row["PaymentDataList"].ToString();
                        

                    }
                }
            }
            CloseConnection();

            return entity;
        }
        /// <summary>
        /// Inserts a new payment record, then prunes old ones. A reference number already stored
        /// violates the primary key, so ExecuteNonQuery throws and neither the insert nor the
        /// pruning happens; IsRequestReferenceNumberExist can test for this beforehand.
        /// </summary>
        public void SavePaymentData(D10 entity)
        {
            LogUtil.StepLog("Database > SavePaymentData");
            
            OpenConnection();
            using (SQLiteCommand command = new SQLiteCommand("INSERT INTO D10 (RequestReferenceNumber, InsertDate, BatchNo, StanNo, AcquirerId, PaymentDataList) " +
                                                                        "VALUES (@RequestReferenceNumber, @InsertDate, @BatchNo, @StanNo, @AcquirerId, @PaymentDataList)", connection))
            {
                command.Parameters.AddWithValue("@RequestReferenceNumber", entity.RequestReferenceNumber);
                command.Parameters.AddWithValue("@InsertDate", entity.InsertDate);
                command.Parameters.AddWithValue("@BatchNo", entity.BatchNo);
                command.Parameters.AddWithValue("@StanNo", entity.StanNo);
                command.Parameters.AddWithValue("@AcquirerId", entity.AcquirerId);
                command.Parameters.AddWithValue("@PaymentDataList", entity.PaymentDataList);                

                command.ExecuteNonQuery();
            }
            CloseConnection();

            // Pruning runs only here, so records age out only when new payments are saved.
            DeleteOldRecords();
        }
        private void DeleteOldRecords()
        {
            LogUtil.StepLog("Database > DeleteOldRecords");
            OpenConnection();
            // datetime('now','-10 day') is ten days before the current UTC time, as SQLite text;
            // rows whose InsertDate is NULL compare as unknown and are never deleted.
            using (SQLiteCommand command = new SQLiteCommand("DELETE FROM D10 WHERE InsertDate <= datetime('now','-10 day')", connection))
            {
                int affectedRowsCount = command.ExecuteNonQuery();
                LogUtil.Info("Deleted old record count: " + affectedRowsCount);
            }
            CloseConnection();
        }


        /// <summary>
        /// count(*) comes back as a 64-bit integer and is converted before comparing; any count
        /// above 0 means the reference number is already stored.
        /// </summary>
        public bool IsRequestReferenceNumberExist(string rrn)
        {
            LogUtil.StepLog("Database > IsRequestReferenceNumberExist");
            
            bool result;
            OpenConnection();
            using (SQLiteCommand command = new SQLiteCommand("SELECT count(*) FROM D10 WHERE RequestReferenceNumber=@RequestReferenceNumber", connection))
            {
                command.Parameters.AddWithValue("@RequestReferenceNumber", rrn);
                result = Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
            CloseConnection();

            return result;
        }
    }
}
