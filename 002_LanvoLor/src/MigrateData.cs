/*
 * Moves master data and vouchers from a source SQL Server database into a destination database,
 * both on the server named by HorizonMainClass.SftInfo.ServerName. Item and ledger masters are
 * read through a source procedure and bulk-imported in one destination call. For vouchers, each
 * public Migrate method reads header rows from the source and passes them to a Conv… procedure in
 * the destination as a table-valued parameter, reading back normalised rows. For each voucher it
 * then fetches and normalises the item lines, rebuilds item view models, and recalculates header
 * and account-head totals. The result goes to a Save… procedure whose parameters come from the
 * header struct's public fields by reflection. Every save and every normalising read runs in its
 * own transaction on its own connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace LanvoLor
{
    /// <summary>
    /// Keeps no per-migration state between calls; each method builds its own connection from the
    /// database name it is given, so the Migrate methods can be called independently, and their
    /// exception handling differs as noted on each.
    /// </summary>
    class MigrateData
    {
        /// <summary>
        /// Logger and converter used throughout: ErrLogger records caught exceptions under a
        /// "TypeName:MethodName" tag, and ToDataTable turns the LINQ projections below into
        /// DataTables whose column names the later Select, Compute and Field calls rely on.
        /// </summary>
        HUtil Util = new HUtil();
        string DbName = string.Empty;
        public MigrateData()
        {
        }

        /// <summary>
        ///Migrate item master form source database to destination data base
        /// </summary>
        /// <param name="SourceDb"> Source Database Name</param>
        /// <param name="DestinationDb">Destination Database Name</param>
        public bool MigrateItemMaster(string SourceDb, string DestinationDb, DateTime OpnDate, int Finyear)
        {
            // Result flag; it ends false only when an exception escapes the read-and-save chain
            // below.
            bool IsSucessfullExecution = false;
            try
            {
                // Source rows go straight into the destination's bulk-import procedure with no
                // Conv… normalisation step, and OpnDate and Finyear travel as @OpnDate and
                // @FinYear. GetItemMasterFromSourceDb and SaveItemMasteDetBulkImport each catch
                // and log their own exceptions, so this catch only sees what they let through, and
                // true means only that nothing escaped.
                SaveItemMasteDetBulkImport(GetItemMasterFromSourceDb(SourceDb), DestinationDb, OpnDate, Finyear);
                IsSucessfullExecution = true;
            }
            catch (Exception ex)
            {
                // The log source is the full type name plus this method's name, for example
                // "LanvoLor.MigrateData:MigrateItemMaster", which lets log entries be traced back
                // to the migration step.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                IsSucessfullExecution = false;
            }
            

            // Callers get a single flag per master table; details of any failure are only in the
            // error log.
            return IsSucessfullExecution;
        }

        /// <summary>
        ///Migrate ledger master form source database to destination data base
        /// </summary>
        /// <param name="SourceDb"> Source Database Name</param>
        /// <param name="DestinationDb">Destination Database Name</param>
        public bool MigrateLedgerMaster(string SourceDb, string DestinationDb, DateTime OpnDate, int Finyear)
        {
            // Same contract as MigrateItemMaster: false only if an exception escapes the helpers.
            bool IsSucessfullExecution = false;
            try
            {
                // Same path as MigrateItemMaster, but the source rows come from the CustomerXport
                // procedure and land in SaveLedgerMasteDetBulkImport as dbo.LedgerMasterDetType.
                SaveLedgerMasteDetBulkImport(GetLedgerMasterFromSourceDb(SourceDb), DestinationDb, OpnDate, Finyear);
                IsSucessfullExecution = true;
            }
            catch (Exception ex)
            {
                // Logged under "LanvoLor.MigrateData:MigrateLedgerMaster"; the helpers' own
                // catches mean this is reached only for exceptions they do not handle.
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                IsSucessfullExecution = false;
            }


            return IsSucessfullExecution;
        }

        /// <summary>
        ///Migrate purchase bills from source database to destination data base
        /// </summary>
        /// <param name="SourceDb"> Source Database Name</param>
        /// <param name="DestinationDb">Destination Database Name</param>        
        public bool MigratePurchaseVouchers(string SourceDb, string DestinationDb)
        {
            DataTable PurchaseMaster = new DataTable();

            // Transaction series are converted before the voucher loop begins; no other Migrate
            // method here imports series. A failed series read or save is only logged, and the
            // purchase loop still runs.
            SaveSeriesBulkImport(GetSeriesDetFromSourceDb(SourceDb), DestinationDb);

            // Source bills are normalised by ConvPurchaseMaster in the destination before
            // iterating. If the read or the conversion fails it is logged, the loop sees an empty
            // table, nothing is saved and the method still returns true.
            foreach (DataRow dr in GetNormalisedPurchaseMaster(GetPurchaseBillsFromSourceDb(SourceDb), DestinationDb).Rows)
            {
                DataStructs.SavePurchase SavePurchaseDataStruct = new DataStructs.SavePurchase();
                PurchaseItemsCollection PurchaseItemsColDet = new PurchaseItemsCollection();
                DataTable PurchAccTotDet = new DataTable();
                DataTable AccountTotals = new DataTable();
                // Account heads are fetched again for every voucher because UpdateDiscAftTaxAmt,
                // ComputeSubLedgerValues and the FinalAmount expression all change this table in
                // place; reusing one table would carry one bill's amounts into the next. The query
                // runs even for bills that are skipped below.
                AccountTotals = GetScreenAccountHeads("PURCH", DestinationDb);
                string Series = string.Empty;
                int Vno = 0;
                int FinYear = 0;
                DataTable ItemsDet = new DataTable();


                // Series, Vno and FinYear key the item query. Vno and FinYear must parse as
                // integers, or Convert.ToInt32 throws, and with no try block here the exception
                // ends the whole purchase migration.
                Series = dr["Series"].ToString().Trim();
                Vno = Convert.ToInt32(dr["Vno"].ToString().Trim());
                FinYear = Convert.ToInt32(dr["FinYear"].ToString().Trim());

                // Item rows are read from the source for this one bill and then normalised through
                // ConvPurchaseItemDet in the destination, so each bill costs two further round
                // trips before any item lookups.
                ItemsDet = GetNormalisedPurchaseItemDet(GetPurchaseBillsItemsFromSourceDb(SourceDb, Series, Vno, FinYear), DestinationDb);

                // Bills whose normalised item list is empty are skipped entirely, so no purchase
                // header is saved without items.
                if (ItemsDet.Rows.Count > 0)
                {
                    // Header fields come from the normalised master row; ItemTotal, tax and
                    // round-off totals are left for PurchAccountTotalsCalc to fill in.
                    SavePurchaseDataStruct = FillPurchaseMasterDet(dr);

                    // The header's LedgerId is passed as SupId, which PurchItemsVM uses for each
                    // item's purchase tax configuration, so an item's tax rows depend on the
                    // ledger the bill belongs to.
                    PurchaseItemsColDet = GetPurchaseItemsCollection(ItemsDet, DestinationDb, SavePurchaseDataStruct.LedgerId);

                    // The bill's after-tax discount is written into the account-head row whose
                    // LedgerName is exactly "Disc AftTax Recived". If the PURCH heads lack that
                    // row, First throws and the exception leaves this method.
                    AccountTotals = UpdateDiscAftTaxAmt(AccountTotals, SavePurchaseDataStruct.DiscAftTaxAmt, "Disc AftTax Recived");

                    // Fills ItemTotal, TaxAbleAmt, TaxTotal, the discount and scheme totals,
                    // PurchaseAccountVal, RoundOff and GrandTotal on the struct through ref. The
                    // returned table becomes @AccountDet.
                    PurchAccTotDet = PurchAccountTotalsCalc(ref SavePurchaseDataStruct, AccountTotals, PurchaseItemsColDet);

                    // Set before SavePurchase reflects the struct's public fields into procedure
                    // parameters, so the value reaches the procedure along with the totals
                    // computed above.
                    SavePurchaseDataStruct.SaveMode = "SAVE";

                    // GetPurchItemDet(PurchaseItemsCollection) keeps only items with a non-zero
                    // ItemId, so a bill whose items all lacked a destination record is not saved
                    // even though ItemsDet had rows. The table is built once for this test and
                    // again for the save.
                    if (GetPurchItemDet(PurchaseItemsColDet).Rows.Count != 0)
                    {
                        // Items, item taxes and account heads go as three table-valued parameters
                        // in one SavePurchase call. SavePurchase logs and returns 0 on error
                        // instead of throwing, so one failed bill does not stop the loop.
                        SavePurchase(SavePurchaseDataStruct, GetPurchItemDet(PurchaseItemsColDet), GetPurchItemTaxDet(PurchaseItemsColDet), PurchAccTotDet, DestinationDb);
                    }

                }


            }

            // Returns true whenever the loop completes; per-bill failures are visible only in the
            // error log.
            return true;
        }


        /// <summary>
        ///Migrate sales bills from source database to destination data base
        /// </summary>
        /// <param name="SourceDb"> Source Database Name</param>
        /// <param name="DestinationDb">Destination Database Name</param>        
        public bool MigrateSalesVouchers(string SourceDb, string DestinationDb)
        {
            DataTable PurchaseMaster = new DataTable();


            // Same flow as MigratePurchaseVouchers with the sales procedures, but without the
            // series import. Source bills come from SalesMasterForMigration and are normalised by
            // ConvSalesMaster.
            foreach (DataRow dr in GetNormalisedSalesMaster(GetSalesBillsFromSourceDb(SourceDb), DestinationDb).Rows)
            {
                DataStructs.SaveSales SavePurchaseDataStruct = new DataStructs.SaveSales();
                SalesItemsCollection PurchaseItemsColDet = new SalesItemsCollection();
                DataTable PurchAccTotDet = new DataTable();
                DataTable AccountTotals = new DataTable();
                // Heads for the SALES screen, fetched per bill because the totals step edits them
                // in place.
                AccountTotals = GetScreenAccountHeads("SALES", DestinationDb);
                string Series = string.Empty;
                int Vno = 0;
                int FinYear = 0;
                DataTable ItemsDet = new DataTable();


                Series = dr["Series"].ToString().Trim();
                // Vno and FinYear must parse as integers; a failure here ends the sales migration
                // because nothing in this method catches it.
                Vno = Convert.ToInt32(dr["Vno"].ToString().Trim());
                FinYear = Convert.ToInt32(dr["FinYear"].ToString().Trim());

                // Item lines come from SalesItemDetForMigration for this one bill and are
                // normalised by ConvSalesItemDet.
                ItemsDet = GetNormalisedSalesItemDet(GetSalesBillsItemsFromSourceDb(SourceDb, Series, Vno, FinYear), DestinationDb);

                // Bills with no normalised items are skipped, as for purchases.
                if (ItemsDet.Rows.Count > 0)
                {
                    SavePurchaseDataStruct = FillSalesMasterDet(dr);

                    // The sale's LedgerId becomes SupId for the per-item sales tax configuration
                    // lookup.
                    PurchaseItemsColDet = GetSalesItemsCollection(ItemsDet, DestinationDb, SavePurchaseDataStruct.LedgerId);

                    // Sales use the head row named "Disc AftTax Paid"; if it is missing, First
                    // throws and the exception leaves this method.
                    AccountTotals = UpdateDiscAftTaxAmt(AccountTotals, SavePurchaseDataStruct.DiscAftTaxAmt, "Disc AftTax Paid");

                    // SalesAccountTotalsCalc gives LINESCHEMEAMOUNT a negative ValueConverter and
                    // reads the "SALES ACCOUNT" group into SalesAccountVal before computing
                    // round-off and grand total.
                    PurchAccTotDet = SalesAccountTotalsCalc(ref SavePurchaseDataStruct, AccountTotals, PurchaseItemsColDet);

                    SavePurchaseDataStruct.SaveMode = "SAVE";

                    // Only items with a non-zero ItemId count toward this test and the saved
                    // table.
                    if (GetSalesItemDet(PurchaseItemsColDet).Rows.Count != 0)
                    {
                        // SaveSales, like SavePurchase, returns 0 after logging instead of
                        // rethrowing, so the loop continues past a failed bill.
                        SaveSales(SavePurchaseDataStruct, GetSalesItemDet(PurchaseItemsColDet), GetSalesItemTaxDet(PurchaseItemsColDet), PurchAccTotDet, DestinationDb);
                    }

                }


            }

            return true;
        }


        /// <summary>
        ///Migrate stock journal from source database to destination data base
        /// </summary>
        /// <param name="SourceDb"> Source Database Name</param>
        /// <param name="DestinationDb">Destination Database Name</param>        
        public bool MigrateStockJournalVouchers(string SourceDb, string DestinationDb)
        {
            // Direction flag read from each master row and passed to the source item query; it is
            // reassigned on every iteration.
            bool IsStkIn = false;
            DataTable PurchaseMaster = new DataTable();

            // Stock journal headers are used as read from the source, with no Conv… normalisation
            // step, unlike the other voucher types; only the item lines are normalised.
            foreach (DataRow dr in GetStkJrnMasterFromSourceDb(SourceDb).Rows)
            {
                DataStructs.SaveStockJournal DataStructSave = new DataStructs.SaveStockJournal();
                StockJournalItemsCollection PurchaseItemsColDet = new StockJournalItemsCollection();
                string Series = string.Empty;
                int Vno = 0;
                int FinYear = 0;
                DataTable ItemsDet = new DataTable();


                Series = dr["Series"].ToString().Trim();
                Vno = Convert.ToInt32(dr["Vno"].ToString().Trim());
                FinYear = Convert.ToInt32(dr["FinYear"].ToString().Trim());
                // The IsStkIn value must stringify to "True" or "False"; Convert.ToBoolean on text
                // such as "1" throws FormatException and ends the loop.
                IsStkIn = Convert.ToBoolean(dr["IsStkIn"].ToString().Trim());

                // IsStkIn is sent to StockJournalItemExpForMigration as 1 or 0, so the rows
                // fetched for a given Series, Vno and FinYear depend on that flag. The result is
                // normalised by ConvStockJournalItemDet.
                ItemsDet = GetNormalisedStockJournalItemDet(GetStockJournalItemsFromSourceDb(SourceDb, Series, Vno, FinYear, IsStkIn), DestinationDb);

                // There is no check that ItemsDet has rows before the header is filled; the empty
                // case is handled by the non-zero-item test further down.
                DataStructSave = FillStockJournalMasterDet(dr);

                // The fixed value 24 is passed where the other voucher types pass the header's
                // LedgerId; StkJournalItemsVM receives it as SupId.
                PurchaseItemsColDet = GetStkJournalItemsCollection(ItemsDet, DestinationDb, 24);




                DataStructSave.SaveMode = "SAVE";

                // Only items with a non-zero ItemId count, so a journal whose items all failed the
                // destination lookup is skipped.
                if (GetStkJournalItemDet(PurchaseItemsColDet).Rows.Count != 0)
                {
                    // SaveStkJournal rethrows after logging, so any exception it lets through ends
                    // this loop and leaves the method without returning true.
                    SaveStkJournal(DataStructSave, GetStkJournalItemDet(PurchaseItemsColDet), DestinationDb);
                }
            }

            // Reached only if every journal went through without an escaping exception.
            return true;
        }


        /// <summary>
        ///Migrate receipts from source database to destination data base
        /// </summary>
        /// <param name="SourceDb"> Source Database Name</param>
        /// <param name="DestinationDb">Destination Database Name</param>        
        public bool MigrateReceiptVouchers(string SourceDb, string DestinationDb)
        {
            DataTable PurchaseMaster = new DataTable();


            // Receipts carry no item rows: each normalised master row from ConvReceiptMaster
            // becomes one SaveReciept call.
            foreach (DataRow dr in GetNormalisedReceiptMaster(GetReceiptsFromSourceDb(SourceDb), DestinationDb).Rows)
            {
                DataStructs.SaveReciept DataStructSave = new DataStructs.SaveReciept();


                // RecptDate, ChqDate and the numeric columns must parse, or the exception ends the
                // loop.
                DataStructSave = FillReceiptMasterDet(dr);

                DataStructSave.SaveMode = "SAVE";

                // SaveReciept rethrows what SaveDataToDestinationDb does not catch, such as a
                // failure to open the connection, and that stops the remaining receipts.
                SaveReciept(DataStructSave, DestinationDb);

                
            }

            return true;
        }


        /// <summary>
        ///Migrate payments from source database to destination data base
        /// </summary>
        /// <param name="SourceDb"> Source Database Name</param>
        /// <param name="DestinationDb">Destination Database Name</param>        
        public bool MigratePaymentVouchers(string SourceDb, string DestinationDb)
        {
            DataTable PurchaseMaster = new DataTable();


            // Payments mirror receipts: one SavePayment call per row that ConvPaymentMaster
            // returns, with no item tables.
            foreach (DataRow dr in GetNormalisedPaymentMaster(GetPaymentsFromSourceDb(SourceDb), DestinationDb).Rows)
            {
                DataStructs.SavePayment DataStructSave = new DataStructs.SavePayment();


                // PayDate and PayAmt from the source row are mapped onto the struct's RecptDate
                // and RecAmt fields.
                DataStructSave = FillPaymentMasterDet(dr);

                DataStructSave.SaveMode = "SAVE";

                // SavePayment rethrows exceptions that escape SaveDataToDestinationDb, ending the
                // payment loop.
                SavePayment(DataStructSave, DestinationDb);


            }

            return true;
        }


        /// <summary>
        ///Migrate debit note from source database to destination data base
        /// </summary>
        /// <param name="SourceDb"> Source Database Name</param>
        /// <param name="DestinationDb">Destination Database Name</param>        
        public bool MigrateDebitNoteVouchers(string SourceDb, string DestinationDb)
        {
            DataTable PurchaseMaster = new DataTable();


            // Debit notes follow the purchase pattern, but there is no after-tax discount step and
            // no check that the normalised item list is non-empty before the header and totals are
            // built.
            foreach (DataRow dr in GetNormalisedDebitNoteMaster(GetDebitNoteFromSourceDb(SourceDb), DestinationDb).Rows)
            {
                DataStructs.SaveDebitNote DNoteDataStructSave = new DataStructs.SaveDebitNote();

                DebitNoteItemsCollection SalesItemsColDet = new DebitNoteItemsCollection();
                DataTable PurchAccTotDet = new DataTable();
                DataTable AccountTotals = new DataTable();
                // Heads for the DEBITNOTE screen, fetched per note because ComputeSubLedgerValues
                // and the FinalAmount expression edit them.
                AccountTotals = GetScreenAccountHeads("DEBITNOTE", DestinationDb);
                string Series = string.Empty;
                int Vno = 0;
                int FinYear = 0;
                DataTable ItemsDet = new DataTable();


                Series = dr["Series"].ToString().Trim();
                Vno = Convert.ToInt32(dr["Vno"].ToString().Trim());
                FinYear = Convert.ToInt32(dr["FinYear"].ToString().Trim());

                // Item lines come from DebitNoteItemDetExpForMigration for this note and are
                // normalised by ConvDebitNoteItemDet.
                ItemsDet = GetNormalisedDebitNoteItemDet(GetDebitNoteItemsFromSourceDb(SourceDb, Series, Vno, FinYear), DestinationDb);


                DNoteDataStructSave = FillDebitNoteMasterDet(dr);

                // The note's LedgerId becomes SupId for each item's tax configuration lookup with
                // transaction type D.
                SalesItemsColDet = GetDebitNoteItemsCollection(ItemsDet, DestinationDb, DNoteDataStructSave.LedgerId);

                // Returns an empty, column-less table when no tax group qualifies; the struct's
                // RoundOff, GrandTotal and DebitNoteAccountVal are then not set by it.
                PurchAccTotDet = DebitNoteAccountTotalsCalc(ref DNoteDataStructSave, AccountTotals, SalesItemsColDet);

                DNoteDataStructSave.SaveMode = "SAVE";

                // An empty item list also ends here: no non-zero ItemId means no save.
                if (GetDebitNoteItemDet(SalesItemsColDet).Rows.Count != 0)
                {
                    // SaveDebitNote rethrows after logging, so an escaping exception stops the
                    // remaining notes.
                    SaveDebitNote(DNoteDataStructSave, GetDebitNoteItemDet(SalesItemsColDet), GetDebitNoteItemTaxDet(SalesItemsColDet), PurchAccTotDet, DestinationDb);
                }

            }

            return true;
        }

        /// <summary>
        ///Migrate credit note from source database to destination data base
        /// </summary>
        /// <param name="SourceDb"> Source Database Name</param>
        /// <param name="DestinationDb">Destination Database Name</param>        
        public bool MigrateCreditNoteVouchers(string SourceDb, string DestinationDb)
        {
            DataTable PurchaseMaster = new DataTable();


            // Credit notes follow the debit note pattern, with the CREDITNOTE heads,
            // ConvCreditNoteMaster and ConvCreditNoteItemDet.
            foreach (DataRow dr in GetNormalisedCreditNoteMaster(GetCreditNoteFromSourceDb(SourceDb), DestinationDb).Rows)
            {
                DataStructs.SaveCreditNote DataStructSave = new DataStructs.SaveCreditNote();
                CreditNoteItemsCollection SalesItemsColDet = new CreditNoteItemsCollection();
                DataTable PurchAccTotDet = new DataTable();
                DataTable AccountTotals = new DataTable();
                // Heads are fetched afresh per note since the totals step changes them in place.
                AccountTotals = GetScreenAccountHeads("CREDITNOTE", DestinationDb);
                string Series = string.Empty;
                int Vno = 0;
                int FinYear = 0;
                DataTable ItemsDet = new DataTable();


                Series = dr["Series"].ToString().Trim();
                Vno = Convert.ToInt32(dr["Vno"].ToString().Trim());
                FinYear = Convert.ToInt32(dr["FinYear"].ToString().Trim());

                // Item lines come from CreditNoteItemsExpForMigration for this note only.
                ItemsDet = GetNormalisedCreditNoteItemDet(GetCreditNoteItemsFromSourceDb(SourceDb, Series, Vno, FinYear), DestinationDb);


                DataStructSave = FillCreditNoteMasterDet(dr);

                // The note's LedgerId is used as SupId for tax configuration with transaction type
                // C.
                SalesItemsColDet = GetCreditNoteItemsCollection(ItemsDet, DestinationDb, DataStructSave.LedgerId);

                // Sums item totals onto the struct and builds @AccountDet from the displayed tax
                // groups plus the CREDITNOTE heads, using the "SALES RETURN ACCOUNT" group for
                // CreditNoteAccountVal.
                PurchAccTotDet = CreditNoteAccountTotalsCalc(ref DataStructSave, AccountTotals, SalesItemsColDet);

                DataStructSave.SaveMode = "SAVE";

                if (GetCreditNoteItemDet(SalesItemsColDet).Rows.Count != 0)
                {
                    // SaveCreditNote rethrows after logging, so an escaping exception ends the
                    // loop.
                    SaveCreditNote(DataStructSave, GetCreditNoteItemDet(SalesItemsColDet), GetCreditNoteItemTaxDet(SalesItemsColDet), PurchAccTotDet, DestinationDb);
                }


            }

            return true;
        }

        /// <summary>
        ///Migrate journals from source database to destination data base
        /// </summary>
        /// <param name="SourceDb"> Source Database Name</param>
        /// <param name="DestinationDb">Destination Database Name</param>        
        public bool MigrateJournalVouchers(string SourceDb, string DestinationDb)
        {

            // Holds the normalised journal rows; both the header list and each voucher's lines are
            // taken from this one table.
            DataTable JournalMaster = new DataTable();
            JournalVchViewModelCollection JournalItemsColDet = new JournalVchViewModelCollection();


            // Source journal rows go through ConvJournalMaster; the result holds ledger lines
            // (LedgerID, DebitAmount, CreditAmount, UpdateRef, UpdateTaxRpt) keyed by Series, Vno
            // and FinYear.
            JournalMaster = GetNormalisedJournalMaster(GetJournalFromSourceDb(SourceDb), DestinationDb);

            // GetLedgerMasterDet gives one header per distinct Series, Vno, FinYear, Narration and
            // TrnDate. Lines of one voucher that differ in Narration or TrnDate therefore yield
            // more than one header, and each of those headers collects every line of that voucher.
            foreach (DataRow dr in GetLedgerMasterDet(JournalMaster).Rows)
            {
                DataStructs.SaveJournal JournalDataStructSave = new DataStructs.SaveJournal();

                // Header fields come from the grouped row, so Narration and TrnDate are the
                // group's values.
                JournalDataStructSave = FillJournalMasterDet(dr);

                // The header's Series was trimmed by FillJournalMasterDet and GetJournalItemsCol
                // trims each row's Series, so padding in the source column does not break the
                // match.
                JournalItemsColDet = GetJournalItemsCol(JournalMaster, JournalDataStructSave.Series, JournalDataStructSave.Vno, JournalDataStructSave.FinYear);

                // The voucher's LedgerId, DebitAmount and CreditAmount all come from its first
                // line (Slno 1). If that line has LedgerID 0, GetLedgerDet drops it, First throws
                // InvalidOperationException, and the journal migration ends.
                JournalDataStructSave.LedgerId = GetLedgerId(JournalItemsColDet);

                // Example: a first line of Dr 500 and Cr 0 gives the header DebitAmount 500, and
                // the next call gives CreditAmount 0.
                JournalDataStructSave.DebitAmount = GetVchDrAmount(JournalItemsColDet);

                JournalDataStructSave.CreditAmount = GetVchCrAmount(JournalItemsColDet);

                JournalDataStructSave.SaveMode = "SAVE";

                // GetLedgerDet rebuilds the non-zero-ledger lines as the @AccountDet table; with
                // the three lookups above, it is built four times per voucher. SaveJournal
                // rethrows, so an escaping exception ends the loop.
                SaveJournal(JournalDataStructSave, GetLedgerDet(JournalItemsColDet), DestinationDb);
            }
            return true;
        }

        /// <summary>
        ///Update Disc Aftertax details
        /// </summary> 
        private DataTable UpdateDiscAftTaxAmt(DataTable AccDet, double Amt, string LedgerName)
        {
            DataTable retDt = new DataTable();
            // Matches LedgerName exactly (case-sensitive, untrimmed). The (string) cast throws if
            // LedgerName is DBNull, First throws if no row matches, and only the first matching
            // row is changed.
            DataRow iRow = AccDet.AsEnumerable().Where(r => ((string)r["LedgerName"]).Equals(LedgerName)).First();
            // Amount takes the double as given; for example, DiscAftTax 12.5 makes this row's
            // Amount 12.5, which later becomes FinalAmount through Amount * ValueConverter.
            iRow["Amount"] = Amt;


            // Returns the caller's own table, now modified, not a copy.
            return AccDet;
        }

        /// <summary>
        ///Get journal items collection from the given dat details
        /// </summary>
        /// <param name="JournalDet"> The journal search params DataTable </param>
        /// <param name="Series"> Series </param>
        /// <param name="Vno"> Voucher number </param>
        /// <param name="FinYear"> Fin year of the voucher number </param>
        private JournalVchViewModelCollection GetJournalItemsCol(DataTable JournalDet, string Series, int Vno, int FinYear)
        {
            DataTable retTable = new DataTable();
            JournalVchViewModelCollection JournalVchViewModelCollection = new JournalVchViewModelCollection();

            // Selects one voucher's lines by key. Field<int>, Field<decimal> and Field<bool> throw
            // InvalidCastException on DBNull or a different column type, so the Conv procedure's
            // column types must match. Narration is selected but not copied to the view models.
            var myEnums = from b in JournalDet.AsEnumerable()
                          where b.Field<string>("Series").Trim() == Series && b.Field<int>("Vno") == Vno && b.Field<int>("FinYear") == FinYear
                          select new { LedgerID = b.Field<int>("LedgerID"), DebitAmount = b.Field<decimal>("DebitAmount"), CreditAmount = b.Field<decimal>("CreditAmount"), Narration = b.Field<string>("Narration"), UpdateRef = b.Field<bool>("UpdateRef"), UpdateTaxRpt = b.Field<bool>("UpdateTaxRpt") };

            // The anonymous type's property names become the column names read by index below.
            retTable = Util.ToDataTable(myEnums.ToList());

            foreach (DataRow dr in retTable.Rows)
            {
                JournalVchViewModel JournalVchViewModel = new JournalVchViewModel();

                // Slno counts 1, 2, 3… in row order, so Slno 1 is the first line of this voucher;
                // GetLedgerId and the two amount helpers depend on that numbering.
                JournalVchViewModel.Slno = JournalVchViewModelCollection.Count + 1;
                JournalVchViewModel.LedgerId = Convert.ToInt32(dr["LedgerID"]);
                // Decimal amounts go through their string form to double.
                JournalVchViewModel.CreditAmount = Convert.ToDouble(dr["CreditAmount"].ToString());
                JournalVchViewModel.DebitAmount = Convert.ToDouble(dr["DebitAmount"].ToString());
                JournalVchViewModel.UpdateRef = Convert.ToBoolean(dr["UpdateRef"].ToString());
                JournalVchViewModel.UpdateTaxRpt = Convert.ToBoolean(dr["UpdateTaxRpt"].ToString());

                // A line is marked credit only when CreditAmount is positive. Example: Dr 0 and Cr
                // 250 gives IsDebit false; Dr 0 and Cr 0, or a negative credit, gives IsDebit
                // true.
                if (JournalVchViewModel.CreditAmount > 0)
                {
                    JournalVchViewModel.IsDebit = false;
                }
                else
                {
                    JournalVchViewModel.IsDebit = true;
                }

                JournalVchViewModelCollection.Add(JournalVchViewModel);

            }

            return JournalVchViewModelCollection;
        }

        /// <summary>
        ///Get ledgermaster as a data table from the given dat details
        /// </summary>
        /// <param name="JournalDet"> The journal search params DataTable </param>        
        private DataTable GetLedgerMasterDet(DataTable JournalDet)
        {
            DataTable retTable = new DataTable();


            // The group key includes Narration and TrnDate (read as a string), so there is one row
            // per distinct combination of all five values rather than per voucher number. Series
            // is not trimmed here, so values that differ only in padding form separate groups.
            var r = from b in JournalDet.AsEnumerable()
                    group b by new { Series = b.Field<string>("Series"), Vno = b.Field<int>("Vno"), FinYear = b.Field<int>("FinYear"), Narration = b.Field<string>("Narration"), TrnDate = b.Field<string>("TrnDate") } into g 
                    select new {Series = g.Key.Series , Vno = g.Key.Vno, FinYear = g.Key.FinYear , Narration = g.Key.Narration, TrnDate =g.Key.TrnDate };


            // Yields columns Series, Vno, FinYear, Narration and TrnDate, which
            // FillJournalMasterDet reads by name.
            retTable = Util.ToDataTable(r.ToList());

            return retTable;

        }

        /// <summary>
        ///Get ledgerid from the given journal items
        /// </summary>
        /// <param name="JournalItems"> The journal item details </param>        
        private int GetLedgerId(JournalVchViewModelCollection JournalItems)
        {
            // Builds the ledger table and returns the LedgerId of the row whose Slno is 1; the
            // (int) cast needs Slno to be stored as an int column, and First throws when no such
            // row survives the LedgerId filter.
            return Convert.ToInt32(GetLedgerDet(JournalItems).AsEnumerable().Where(r => ((int)r["Slno"]).Equals(1)).First()["LedgerId"].ToString());
        }

        private double GetVchCrAmount(JournalVchViewModelCollection JournalItems)
        {
            // Same lookup as GetLedgerId, returning the first line's credit amount; the table is
            // rebuilt on each call.
            return Convert.ToDouble(GetLedgerDet(JournalItems).AsEnumerable().Where(r => ((int)r["Slno"]).Equals(1)).First()["CreditAmount"].ToString());
        }

        private double GetVchDrAmount(JournalVchViewModelCollection JournalItems)
        {
            // Same lookup again for the first line's debit amount. For a first line of Dr 0 and Cr
            // 750 this returns 0 and the credit helper returns 750.
            return Convert.ToDouble(GetLedgerDet(JournalItems).AsEnumerable().Where(r => ((int)r["Slno"]).Equals(1)).First()["DebitAmount"].ToString());
        }

        /// <summary>
        ///Get LedgerDet as a data table from the given dat details
        /// </summary>
        /// <param name="JournalItems"> The journal item details </param>        
        private DataTable GetLedgerDet(JournalVchViewModelCollection JournalItems)
        {
            DataTable retTable = new DataTable();
            var result = from b in JournalItems
                         where b.LedgerId != 0
                         select new { Slno = b.Slno, LedgerId = b.LedgerId, DebitAmount = b.DebitAmount, CreditAmount = b.CreditAmount, UpdateRef = b.UpdateRef, UpdateTaxRpt = b.UpdateTaxRpt };

            // The column order of this projection (Slno, LedgerId, DebitAmount, CreditAmount,
            // UpdateRef, UpdateTaxRpt) is what @AccountDet receives; a DataTable passed as a
            // table-valued parameter is matched by column position.
            retTable = Util.ToDataTable(result.ToList());

            return retTable;
        }

        /// <summary>
        ///Get stock journal item det as a data table from the given stock journal item collection
        /// </summary>
        /// <param name="StockJournalItems"> The stock journal item details </param>        
        private DataTable GetStkJournalItemDet(StockJournalItemsCollection StockJournalItems)
        {
            DataTable retTable = new DataTable();

            // Items with ItemId 0 are left out, which also makes this table's row count the
            // save-or-skip test in MigrateStockJournalVouchers.
            var result = from b in StockJournalItems
                         where b.ItemId != 0
                         select new {
                             // The property order here fixes the column order sent as
                             // dbo.tStkJournalItemDetailType; columns are matched by position, so
                             // inserting or reordering a property shifts every later column.
                             Slno = b.Slno,
                             ItemId = b.ItemId,
                             MRP = b.MRP,
                             Unit = b.Unit,
                             Qty = b.Qty,
                             InputRate = b.InputRate,
                             SelRate = b.SelRate,
                             ItemTotal = b.ItemTotal,
                             LineTotal = b.LineTotal,
                             ItemBaseUnitId = b.ItemBaseUnitId,
                             ItemTaxConfId = b.ItemTaxConfId,
                             SalesMargin = b.SalesMargin,
                             MarginOnMrp = b.MarginOnMrp,
                             OuterPerCase = b.OuterPerCase,
                             NosPerOuter = b.NosPerOuter,
                             MaintainBatch = b.MaintainBatch,
                             MaintainPartNo = b.MaintainPartNo,
                             MrpTax = b.MrpTax,
                             MrpInclOfTax = b.MrpInclOfTax,
                             OuterRate = b.OuterRate,
                             CaseRate = b.CaseRate,
                             BaseUnitRate = b.BaseUnitRate,
                             BaseUnitQty = b.BaseUnitQty,
                             OuterQty = b.OuterQty,
                             CaseQty = b.CaseQty,
                             LandingCost = b.LandingCost,
                             IsDamaged = b.IsDamaged,
                             IsSubtract = b.IsSubtract


                         };

            // The resulting table is passed as @ItemDet by SaveStkJournal.
            retTable = Util.ToDataTable(result.ToList());

            return retTable;
        }

        /// <summary>
        ///Get debitnote item det as a data table from the given debit note item collection
        /// </summary>
        /// <param name="DebitNoteItems"> The debit note item details </param>        
        private DataTable GetDebitNoteItemDet(DebitNoteItemsCollection DebitNoteItems)
        {
            DataTable retTable = new DataTable();

            // Only items with a non-zero ItemId reach the saved table, and its row count decides
            // whether the debit note is saved.
            var result = from b in DebitNoteItems
                         where b.ItemId != 0
                         select new
                         {
                             // Positional match with dbo.tDebitNoteItemDetailType. BillSeries,
                             // BillMrp and BillDate go out as empty strings and BillFinYear as 0,
                             // BillVno keeps the source AgnstBillNo text, and BillSchDate is the
                             // item's BillDate reparsed and written as MM/dd/yyyy. An empty
                             // BillDate makes Convert.ToDateTime throw FormatException.
                             Slno = b.Slno,
                             ItemId = b.ItemId,
                             MRP = b.MRP,
                             Unit = b.Unit,
                             Qty = b.Qty,
                             InputRate = b.InputRate,
                             LineDiscountPercent = b.LineDiscountPercent,
                             LineDiscountAmount = b.LineDiscountAmount,
                             LineSchemePercent = b.LineSchemePercent,
                             LineSchemeAmount = b.LineSchemeAmount,
                             ItemTotal = b.ItemTotal,
                             LineDiscountAmountTot = b.LineDiscountAmountTot,
                             LineSchemeAmountTot = b.LineSchemeAmountTot,
                             Taxable = b.Taxable,
                             TaxTot = b.TaxTot,
                             LineTotal = b.LineTotal,
                             SellinPriceOnLc = b.SellinPriceOnLc,
                             SellinPriceOnMrp = b.SellinPriceOnMrp,
                             ItemBaseUnitId = b.ItemBaseUnitId,
                             ItemTaxConfId = b.ItemTaxConfId,
                             SalesMargin = b.SalesMargin,
                             MarginOnMrp = b.MarginOnMrp,
                             OuterPerCase = b.OuterPerCase,
                             NosPerOuter = b.NosPerOuter,
                             MaintainBatch = b.MaintainBatch,
                             MaintainPartNo = b.MaintainPartNo,
                             MrpTax = b.MrpTax,
                             MrpInclOfTax = b.MrpInclOfTax,
                       
                             BillVno = b.BillVno,
                             BillSeries = string.Empty,
                             BillMrp = string.Empty,
                             BillDate = string.Empty,
                             BillFinYear = 0,
                             BillQty = b.BillQty,
                             BillRate = b.BillRate,
                             BillSchDate = Convert.ToDateTime(b.BillDate).ToString("MM/dd/yyyy"),
                             BillSchTot = b.BillSchTot,
                             BillDiscount = b.BillRate,
                             CaseRate = b.CaseRate,
                             BaseUnitRate = b.BaseUnitRate,
                             BaseUnitQty = b.BaseUnitQty,
                             OuterQty = b.OuterQty,
                             CaseQty = b.CaseQty,
                             TaxableInclusiveOfScheme = b.TaxableInclusiveOfScheme,
                             ExcessSupply = b.ExcessSupply,
                             MarginMismatch = b.MarginMismatch,
                             LandingCost = b.LandingCost,
                             FQty = b.FQty,
                             RplQty = b.RplQty,
                             IsDamaged = b.IsDamaged,
                             IsTaxable = b.IsTaxable

                         };

            // Returned as @ItemDet for SaveDebitNote.
            retTable = Util.ToDataTable(result.ToList());

            return retTable;
        }

        /// <summary>
        ///Get purch item det as a data table from the given purchase item collection
        /// </summary>
        /// <param name="PurchItems"> The purchase item details </param>        
        private DataTable GetPurchItemDet(PurchaseItemsCollection PurchItems)
        {
            DataTable retTable = new DataTable();

            // Items whose view model kept ItemId 0 are excluded, for example when PurchItemsVM
            // found no destination record and the view model's ItemId stayed at its default. The
            // same filter decides in MigratePurchaseVouchers whether the bill is saved at all.
            var result = from b in PurchItems
                         where b.ItemId != 0
                         select new
                         {
                             // Positional match with dbo.tPurchaseItemDetailType. OuterQty and
                             // CaseQty of 0 are sent as 1 while every other value passes through
                             // unchanged; for example OuterQty 0 becomes 1 and OuterQty 6 stays 6.
                             Slno = b.Slno,
                             ItemId = b.ItemId,
                             MRP = b.MRP,
                             Unit = b.Unit,
                             Qty = b.Qty,
                             InputRate = b.InputRate,
                             LineDiscountPercent = b.LineDiscountPercent,
                             LineDiscountAmount = b.LineDiscountAmount,
                             LineSchemePercent = b.LineSchemePercent,
                             LineSchemeAmount = b.LineSchemeAmount,
                             ItemTotal = b.ItemTotal,
                             LineDiscountAmountTot = b.LineDiscountAmountTot,
                             LineSchemeAmountTot = b.LineSchemeAmountTot,
                             Taxable = b.Taxable,
                             TaxTot = b.TaxTot,
                             LineTotal = b.LineTotal,
                             SellinPriceOnLc = b.SellinPriceOnLc,
                             SellinPriceOnMrp = b.SellinPriceOnMrp,
                             ItemBaseUnitId = b.ItemBaseUnitId,
                             ItemTaxConfId = b.ItemTaxConfId,
                             SalesMargin = b.SalesMargin,
                             MarginOnMrp = b.MarginOnMrp,
                             OuterPerCase = b.OuterPerCase,
                             NosPerOuter = b.NosPerOuter,
                             MaintainBatch = b.MaintainBatch,
                             MaintainPartNo = b.MaintainPartNo,
                             MrpTax = b.MrpTax,
                             MrpInclOfTax = b.MrpInclOfTax,
                             OrdSeries = b.OrdSeries,
                             OrdVno = b.OrdVno,
                             OrdFinYear = b.OrdFinYear,
                             OrderMrp = b.OrderMrp,
                             OrderQty = b.OrderQty,
                             OrderRate = b.OrderRate,
                             OuterRate = b.OuterRate,
                             CaseRate = b.CaseRate,
                             BaseUnitRate = b.BaseUnitRate,
                             BaseUnitQty = b.BaseUnitQty,
                             OuterQty = b.OuterQty == 0 ? 1 : b.OuterQty,
                             CaseQty = b.CaseQty == 0 ? 1 : b.CaseQty,
                             TaxableInclusiveOfScheme = b.TaxableInclusiveOfScheme,
                             ExcessSupply = b.ExcessSupply,
                             MarginMismatch = b.MarginMismatch,
                             LandingCost = b.LandingCost,
                             FQty = b.FQty,
                             RplQty = b.RplQty,
                             AdditionalCosts = b.AdditionalCosts
                         };

            // Returned as the @ItemDet table for SavePurchase.
            retTable = Util.ToDataTable(result.ToList());

            return retTable;
        }

        /// <summary>
        ///Get purch item tax det as a data table from the given purchase item collection
        /// </summary>
        /// <param name="PurchItems"> The purchase item details </param>        
        private DataTable GetPurchItemTaxDet(PurchaseItemsCollection PurchItems)
        {
            DataTable retTable = new DataTable();
            // Cloning a fresh view model's TaxConf gives the column schema without rows, so the
            // merge starts empty and the table still has the right columns when the collection has
            // no items.
            retTable = new PurchaseItemsViewModel().TaxConf.Clone();

            foreach (PurchaseItemsViewModel PvM in PurchItems)
            {
                // Each item's tax rows are appended, or merged by primary key if the TaxConf
                // schema defines one.
                retTable.Merge(PvM.TaxConf);
            }

            // Projects to the fixed column list expected positionally by
            // dbo.tPurchaseItemTaxDetailType. Field<T> throws InvalidCastException for DBNull in
            // value-type columns, for example a null LedgerId.
            var result = from b in retTable.AsEnumerable()
                         select new
                         {
                             TaxComponentSlNo = b.Field<Int32>("TaxComponentSlNo"),
                             ItemId = b.Field<Int32>("ItemId"),
                             ItemSlno = b.Field<Int32>("ItemSlno"),
                             TaxComponentId = b.Field<Int32>("TaxComponentId"),
                             TaxComponentName = b.Field<string>("TaxComponentName"),
                             TaxComponentHashString = b.Field<string>("TaxComponentHashString"),
                             AssesableValueFormula = b.Field<string>("AssesableValueFormula"),
                             AssesablePercentage = b.Field<decimal>("AssesablePercentage"),
                             ComponentPercentage = b.Field<decimal>("ComponentPercentage"),
                             AssesableAmount = b.Field<decimal>("AssesableAmount"),
                             ComputedAmount = b.Field<decimal>("ComputedAmount"),
                             IsBaseTax = b.Field<bool>("IsBaseTax"),
                             IsTax = b.Field<bool>("IsTax"),
                             IsLedger = b.Field<bool>("IsLedger"),
                             IsDisplayed = b.Field<bool>("IsDisplayed"),
                             LedgerId = b.Field<Int32>("LedgerId")
                         };

            // Returned as @ItemTaxDet for SavePurchase.
            retTable = Util.ToDataTable(result.ToList());

            return retTable;
        }

        /// <summary>
        ///Get sales item det as a data table from the given sales item collection
        /// </summary>
        /// <param name="SalesItems"> The sales item details </param>        
        private DataTable GetSalesItemDet(SalesItemsCollection SalesItems)
        {
            DataTable retTable = new DataTable();

            // Items with ItemId 0 are dropped; the row count then decides whether the sale is
            // saved.
            var result = from b in SalesItems
                         where b.ItemId != 0
                         select new
                         {
                            // Positional match with dbo.tSalesItemDetailType. Unlike the purchase
                            // table, OuterQty and CaseQty pass through unchanged, including 0, and
                            // the sales-only CashDiscPercentAmt, StockException, CostException,
                            // PriceListId and SchemeId are included.
                            Slno                            =  b.Slno                            ,
                            ItemId                          =  b.ItemId                          ,
                            MRP                             =  b.MRP                             ,
                            Unit                            =  b.Unit                            ,
                            Qty                             =  b.Qty                             ,
                            InputRate                       =  b.InputRate                       ,
                            LineDiscountPercent             =  b.LineDiscountPercent             ,
                            LineDiscountAmount              =  b.LineDiscountAmount              ,
                            CashDiscPercentAmt              =  b.CashDiscPercentAmt              ,
                            LineSchemePercent               =  b.LineSchemePercent               ,
                            LineSchemeAmount                =  b.LineSchemeAmount                ,
                            ItemTotal                       =  b.ItemTotal                       ,
                            LineDiscountAmountTot           =  b.LineDiscountAmountTot           ,
                            LineSchemeAmountTot             =  b.LineSchemeAmountTot             ,
                            Taxable                         =  b.Taxable                         ,
                            TaxTot                          =  b.TaxTot                          ,
                            LineTotal                       =  b.LineTotal                       ,
                            SellinPriceOnLc                 =  b.SellinPriceOnLc                 ,
                            SellinPriceOnMrp                =  b.SellinPriceOnMrp                ,
                            ItemBaseUnitId                  =  b.ItemBaseUnitId                  ,
                            ItemTaxConfId                   =  b.ItemTaxConfId                   ,
                            SalesMargin                     =  b.SalesMargin                     ,
                            MarginOnMrp                     =  b.MarginOnMrp                     ,
                            OuterPerCase                    =  b.OuterPerCase                    ,
                            NosPerOuter                     =  b.NosPerOuter                     ,
                            MaintainBatch                   =  b.MaintainBatch                   ,
                            MaintainPartNo                  =  b.MaintainPartNo                  ,
                            MrpTax                          =  b.MrpTax                          ,
                            MrpInclOfTax                    =  b.MrpInclOfTax                    ,
                            OrdSeries                       =  b.OrdSeries                       ,
                            OrdVno                          =  b.OrdVno                          ,
                            OrdFinYear                      =  b.OrdFinYear                      ,
                            OrderMrp                        =  b.OrderMrp                        ,
                            OrderQty                        =  b.OrderQty                        ,
                            OrderRate                       =  b.OrderRate                       ,
                            OuterRate                       =  b.OuterRate                       ,
                            CaseRate                        =  b.CaseRate                        ,
                            BaseUnitRate                    =  b.BaseUnitRate                    ,
                            BaseUnitQty                     =  b.BaseUnitQty                     ,
                            OuterQty                        =  b.OuterQty       ,
                            CaseQty                         =  b.CaseQty        ,
                            TaxableInclusiveOfScheme        =  b.TaxableInclusiveOfScheme        ,
                            StockException                  =  b.StockException                  ,
                            CostException                   =  b.CostException                   ,
                            LandingCost                     =  b.LandingCost                     ,
                            FQty                            =  b.FQty                            ,
                            RplQty                          =  b.RplQty                          ,
                            PriceListId                     =  b.PriceListId                     ,
                            SchemeId                        =  b.SchemeId  

                             
                         };

            // Returned as @ItemDet for SaveSales.
            retTable = Util.ToDataTable(result.ToList());

            return retTable;
        }

        /// <summary>
        ///Get sales item tax det as a data table from the given sales item collection
        /// </summary>
        /// <param name="SalesItems"> The sales item details </param>        
        private DataTable GetSalesItemTaxDet(SalesItemsCollection SalesItems)
        {
            DataTable retTable = new DataTable();
            // An empty clone of the sales view model's TaxConf gives the schema, so an empty
            // collection still yields a table with the expected columns.
            retTable = new SalesItemsViewModel().TaxConf.Clone();

            foreach (SalesItemsViewModel PvM in SalesItems)
            {
                // Each sale item's tax rows are merged into one table.
                retTable.Merge(PvM.TaxConf);
            }

            // Same fixed projection as the purchase version, matched positionally to
            // dbo.tSalesItemTaxDetailType; DBNull in a value-type column throws.
            var result = from b in retTable.AsEnumerable()
                         select new
                         {
                             TaxComponentSlNo = b.Field<Int32>("TaxComponentSlNo"),
                             ItemId = b.Field<Int32>("ItemId"),
                             ItemSlno = b.Field<Int32>("ItemSlno"),
                             TaxComponentId = b.Field<Int32>("TaxComponentId"),
                             TaxComponentName = b.Field<string>("TaxComponentName"),
                             TaxComponentHashString = b.Field<string>("TaxComponentHashString"),
                             AssesableValueFormula = b.Field<string>("AssesableValueFormula"),
                             AssesablePercentage = b.Field<decimal>("AssesablePercentage"),
                             ComponentPercentage = b.Field<decimal>("ComponentPercentage"),
                             AssesableAmount = b.Field<decimal>("AssesableAmount"),
                             ComputedAmount = b.Field<decimal>("ComputedAmount"),
                             IsBaseTax = b.Field<bool>("IsBaseTax"),
                             IsTax = b.Field<bool>("IsTax"),
                             IsLedger = b.Field<bool>("IsLedger"),
                             IsDisplayed = b.Field<bool>("IsDisplayed"),
                             LedgerId = b.Field<Int32>("LedgerId")
                         };

            // Returned as @ItemTaxDet for SaveSales.
            retTable = Util.ToDataTable(result.ToList());

            return retTable;
        }

        /// <summary>
        ///Get credit note item det as a data table from the given credit note item collection
        /// </summary>
        /// <param name="CreditNoteItems"> The credit note item details </param>        
        private DataTable GetCreditNoteItemDet(CreditNoteItemsCollection CreditNoteItems)
        {
            DataTable retTable = new DataTable();

            // Items with ItemId 0 are dropped; an empty result means the credit note is not saved.
            var result = from b in CreditNoteItems
                         where b.ItemId != 0
                         select new
                         {
                             // Positional match with dbo.tCreditNoteItemDetailType. Unlike the
                             // debit note table, BillSeries, BillVno, BillFinYear and BillMrp
                             // carry the item's own values; BillSchDate is BillDate reparsed and
                             // formatted MM/dd/yyyy, and an empty BillDate throws FormatException.
                             Slno = b.Slno,
                             ItemId = b.ItemId,
                             MRP = b.MRP,
                             Unit = b.Unit,
                             Qty = b.Qty,
                             InputRate = b.InputRate,
                             LineDiscountPercent = b.LineDiscountPercent,
                             LineDiscountAmount = b.LineDiscountAmount,
                             LineSchemePercent = b.LineSchemePercent,
                             LineSchemeAmount = b.LineSchemeAmount,
                             ItemTotal = b.ItemTotal,
                             LineDiscountAmountTot = b.LineDiscountAmountTot,
                             LineSchemeAmountTot = b.LineSchemeAmountTot,
                             Taxable = b.Taxable,
                             TaxTot = b.TaxTot,
                             LineTotal = b.LineTotal,
                             SellinPriceOnLc = b.SellinPriceOnLc,
                             SellinPriceOnMrp = b.SellinPriceOnMrp,
                             ItemBaseUnitId = b.ItemBaseUnitId,
                             ItemTaxConfId = b.ItemTaxConfId,
                             SalesMargin = b.SalesMargin,
                             MarginOnMrp = b.MarginOnMrp,
                             OuterPerCase = b.OuterPerCase,
                             NosPerOuter = b.NosPerOuter,
                             MaintainBatch = b.MaintainBatch,
                             MaintainPartNo = b.MaintainPartNo,
                             MrpTax = b.MrpTax,
                             MrpInclOfTax = b.MrpInclOfTax,
                             BillSeries =  b.BillSeries,
                             BillVno = b.BillVno,
                             BillFinYear = b.BillFinYear,
                             BillMrp = b.BillMrp,
                             BillQty = b.BillQty,
                             BillRate = b.BillRate,
                             BillSchDate = Convert.ToDateTime(b.BillDate).ToString("MM/dd/yyyy"),
                             BillSchTot = b.BillSchTot,
                             BillDiscount = b.BillRate,
                             CaseRate = b.CaseRate,
                             BaseUnitRate = b.BaseUnitRate,
                             BaseUnitQty = b.BaseUnitQty,
                             OuterQty = b.OuterQty,
                             CaseQty = b.CaseQty,
                             TaxableInclusiveOfScheme = b.TaxableInclusiveOfScheme,
                             ExcessSupply = b.ExcessSupply,
                             MarginMismatch = b.MarginMismatch,
                             LandingCost = b.LandingCost,
                             FQty = b.FQty,
                             RplQty = b.RplQty,
                             IsDamaged = b.IsDamaged,
                             IsTaxable = b.IsTaxable


                         };

            // Returned as @ItemDet for SaveCreditNote.
            retTable = Util.ToDataTable(result.ToList());

            return retTable;
        }

        /// <summary>
        ///Get credit note item tax det as a data table from the given credit note item collection
        /// </summary>
        /// <param name="CreditNoteItems"> The credit note item details </param>        
        private DataTable GetCreditNoteItemTaxDet(CreditNoteItemsCollection CreditNoteItems)
        {
            DataTable retTable = new DataTable();
            // Starts from an empty clone of the credit note TaxConf schema so the merge and
            // projection work even with no items.
            retTable = new CreditNoteItemsViewModel().TaxConf.Clone();

            foreach (CreditNoteItemsViewModel PvM in CreditNoteItems)
            {
                // Each credit note item's tax rows are merged into one table.
                retTable.Merge(PvM.TaxConf);
            }

            var result = from b in retTable.AsEnumerable()
                         select new
                         {
                             // Fixed projection matched positionally to
                             // dbo.tCreditNoteItemTaxDetailType; DBNull in an Int32, decimal or
                             // bool column throws InvalidCastException.
                             TaxComponentSlNo = b.Field<Int32>("TaxComponentSlNo"),
                             ItemId = b.Field<Int32>("ItemId"),
                             ItemSlno = b.Field<Int32>("ItemSlno"),
                             TaxComponentId = b.Field<Int32>("TaxComponentId"),
                             TaxComponentName = b.Field<string>("TaxComponentName"),
                             TaxComponentHashString = b.Field<string>("TaxComponentHashString"),
                             AssesableValueFormula = b.Field<string>("AssesableValueFormula"),
                             AssesablePercentage = b.Field<decimal>("AssesablePercentage"),
                             ComponentPercentage = b.Field<decimal>("ComponentPercentage"),
                             AssesableAmount = b.Field<decimal>("AssesableAmount"),
                             ComputedAmount = b.Field<decimal>("ComputedAmount"),
                             IsBaseTax = b.Field<bool>("IsBaseTax"),
                             IsTax = b.Field<bool>("IsTax"),
                             IsLedger = b.Field<bool>("IsLedger"),
                             IsDisplayed = b.Field<bool>("IsDisplayed"),
                             LedgerId = b.Field<Int32>("LedgerId")
                         };

            // Returned as @ItemTaxDet for SaveCreditNote.
            retTable = Util.ToDataTable(result.ToList());

            return retTable;
        }

        /// <summary>
        ///debitnote account head totals
        /// </summary>
        /// <param name="DebitNoteItems"> The debit note item details </param>        
        private DataTable DebitNoteAccountTotalsCalc(ref DataStructs.SaveDebitNote SaveDN, DataTable AccTotals, DebitNoteItemsCollection DebitNoteItems)
        {
            // Stays an empty table with no columns unless at least one tax group qualifies below;
            // SaveDebitNote then receives that as @AccountDet.
            DataTable retDt = new DataTable();
            DebitNoteItemsViewModel DnVm = new DebitNoteItemsViewModel();
            DataTable TaxConf;
            double TotTaxAmt = 0;


            double AccTotsVal = 0;


            // The empty clone fixes the schema, so merging items with no tax rows still leaves the
            // columns the grouping query reads.
            TaxConf = DnVm.TaxConf.Clone();

            foreach (DebitNoteItemsViewModel DNvm in DebitNoteItems)
            {
                // All items' tax rows end up in one table, which is grouped below.
                TaxConf.Merge(DNvm.TaxConf);
            }

            // Header totals are plain sums of the items' computed values, rounded to 2 places; for
            // example, ItemTotal 100.004 and 49.999 sum to 150.003, stored as 150.00.
            SaveDN.ItemTotal = Math.Round(DebitNoteItems.Sum(Pi => Pi.ItemTotal), 2);
            SaveDN.TaxAbleAmt = Math.Round(DebitNoteItems.Sum(Pi => Pi.Taxable), 2);
            SaveDN.TaxTotal = Math.Round(DebitNoteItems.Sum(Pi => Pi.TaxTot), 2);
            SaveDN.LineDiscountTotalAmt = Math.Round(DebitNoteItems.Sum(Pi => Pi.LineDiscountAmountTot), 2);
            SaveDN.LineSchemeTotalAmt = Math.Round(DebitNoteItems.Sum(Pi => Pi.LineSchemeAmountTot), 2);



            // Only IsDisplayed tax rows count. Rows are grouped by LedgerId, TaxComponentName and
            // IsLedger, and ComputedAmount is summed; two items each with a 9.00 row for the same
            // ledger give one group of 18.00. Unlike purchase and sales there is no FinalAmount
            // column and no sign flip, and ValueConverter is an int 1.
            var dt = from r in TaxConf.AsEnumerable()
                     where r.Field<bool>("IsDisplayed").Equals(true)
                     group r by new { LedgerId = r.Field<Int32>("LedgerId"), 
                         LedgerName = r.Field<String>("TaxComponentName"), IsLedger = r.Field<Boolean>("IsLedger")  } into g
                     let list = g.ToList()
                     select new { LedgerId = g.Key.LedgerId, 
                         LedgerName = g.Key.LedgerName, 
                         IsLedger = g.Key.IsLedger, ValueConverter = 1, 
                         Amount = list.Sum(x => x.Field<decimal>("ComputedAmount")) };


            DataTable dtx = new DataTable();
            // The group list becomes a DataTable so the Select and Compute filter strings below
            // can be used.
            dtx = Util.ToDataTable(dt.ToList());


            DataTable dt3 = new DataTable();
            // A group qualifies if its Amount is positive or it is flagged IsLedger, so zero or
            // negative non-ledger groups are dropped; the string '0' is converted to the Amount
            // column's type for the comparison.
            if (dtx.Select("Amount > '0' or IsLedger=1").Count() > 0)
            {

                dt3 = dtx.Select("Amount > '0' or IsLedger=1").CopyToDataTable();


                SaveDN.DebitNoteAccountVal = Math.Round(Convert.ToDouble(dt3.Compute("Sum(Amount)", "LedgerName='PURCHASE RETURN ACCOUNT'").ToString()), 2);

                // Total of all IsLedger groups, which includes the return-account group when it is
                // flagged IsLedger.
                TotTaxAmt = Math.Round(Convert.ToDouble(dt3.Compute("Sum(Amount)", "IsLedger=1").ToString()), 2);

                // Select with an empty filter returns every row, so this only tests that the
                // DEBITNOTE heads exist.
                if (AccTotals.Select("").Count() > 0)
                {

                    // Surcharge heads are recomputed before summing, because their Amount is
                    // derived from their parent ledger's Amount.
                    ComputeSubLedgerValues(AccTotals);
                    // Turns FinalAmount into a computed column on the heads table;
                    // GetScreenAccountHeads must already have returned FinalAmount, Amount and
                    // ValueConverter columns.
                    AccTotals.Columns["FinalAmount"].Expression = "Amount * ValueConverter";

                    // Heads with LedgerId 0 are left out of the sum. Example: tax ledgers
                    // totalling 180.00 and heads summing to -20.00 give AccTotsVal 160.00.
                    AccTotsVal = TotTaxAmt + Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(FinalAmount)", "LedgerId<>0").ToString()), 2);

                }
                else
                {
                    // With no screen heads, the total is just the tax ledgers.
                    AccTotsVal = TotTaxAmt + 0;
                }

                // RoundOff is the gap to the nearest whole number. Math.Round rounds halves to
                // even, so 1234.56 gives +0.44, while 1234.50 rounds to 1234 and gives RoundOff
                // -0.50.
                SaveDN.RoundOff = Math.Round(Math.Round(AccTotsVal) - AccTotsVal, 2);
                // GrandTotal adds the rounded gap back onto the unrounded total, for example
                // 1234.56 + 0.44 = 1235.
                SaveDN.GrandTotal = AccTotsVal + SaveDN.RoundOff;


                // Tax groups become account rows with Slno 0, TaxId 0, RefAmount 0 and both flags
                // false; FinalAmount copies Amount because debit notes apply no sign change.
                var Amtresult = from b in dt3.AsEnumerable()
                                select new
                                {
                                    Slno = 0,
                                    LedgerId = b.Field<Int32>("LedgerId"),
                                    LedgerName = b.Field<string>("LedgerName"),
                                    Amount = b.Field<decimal>("Amount"),
                                    ValueConverter = Convert.ToDecimal(1.0),
                                    FinalAmount = b.Field<decimal>("Amount"),
                                    UpdateRef = Convert.ToBoolean(0),
                                    UpdateTaxRpt = Convert.ToBoolean(0),
                                    TaxId = 0,
                                    RefAmount = Convert.ToDecimal(0)
                                };


                // The property names here are the column names that the appended heads rows line
                // up with when merged.
                retDt = Util.ToDataTable(Amtresult.ToList());


                // The DEBITNOTE heads are appended after the tax rows, so @AccountDet carries
                // both.
                retDt.Merge(AccTotals);
            }

            return retDt;
        }

        /// <summary>
        ///Get debitnote item tax det as a data table from the given debit note item collection
        /// </summary>
        /// <param name="DebitNoteItems"> The debit note item details </param>        
        private DataTable GetDebitNoteItemTaxDet(DebitNoteItemsCollection DebitNoteItems)
        {
            DataTable retTable = new DataTable();
            // An empty clone of the debit note TaxConf fixes the schema before merging.
            retTable = new DebitNoteItemsViewModel().TaxConf.Clone();

            foreach (DebitNoteItemsViewModel PvM in DebitNoteItems)
            {
                // Each debit note item's tax rows are merged in.
                retTable.Merge(PvM.TaxConf);
            }

            var result = from b in retTable.AsEnumerable()
                         select new
                         {
                             // Fixed projection matched positionally to
                             // dbo.tDebitNoteItemTaxDetailType; DBNull in a value-type column
                             // throws InvalidCastException.
                             TaxComponentSlNo = b.Field<Int32>("TaxComponentSlNo"),
                             ItemId = b.Field<Int32>("ItemId"),
                             ItemSlno = b.Field<Int32>("ItemSlno"),
                             TaxComponentId = b.Field<Int32>("TaxComponentId"),
                             TaxComponentName = b.Field<string>("TaxComponentName"),
                             TaxComponentHashString = b.Field<string>("TaxComponentHashString"),
                             AssesableValueFormula = b.Field<string>("AssesableValueFormula"),
                             AssesablePercentage = b.Field<decimal>("AssesablePercentage"),
                             ComponentPercentage = b.Field<decimal>("ComponentPercentage"),
                             AssesableAmount = b.Field<decimal>("AssesableAmount"),
                             ComputedAmount = b.Field<decimal>("ComputedAmount"),
                             IsBaseTax = b.Field<bool>("IsBaseTax"),
                             IsTax = b.Field<bool>("IsTax"),
                             IsLedger = b.Field<bool>("IsLedger"),
                             IsDisplayed = b.Field<bool>("IsDisplayed"),
                             LedgerId = b.Field<Int32>("LedgerId")
                         };

            // Returned as @ItemTaxDet for SaveDebitNote.
            retTable = Util.ToDataTable(result.ToList());

            return retTable;
        }

        /// <summary>
        ///purch account head totals
        /// </summary>
        /// <param name="PurchItems"> The purchase item details </param>        
        private DataTable PurchAccountTotalsCalc(ref DataStructs.SavePurchase SavePurchase, DataTable AccTotals, PurchaseItemsCollection PurchItems)
        {
            // Stays empty with no columns unless a tax group qualifies; in that case the struct's
            // PurchaseAccountVal, RoundOff and GrandTotal are not set here.
            DataTable retDt = new DataTable();
            PurchaseItemsViewModel PiVm = new PurchaseItemsViewModel();
            DataTable PITax;
            double TotTaxAmt = 0;


            double AccTotsVal = 0;


            // Schema-only clone, so items with no tax rows still leave a table the grouping query
            // can read.
            PITax = PiVm.TaxConf.Clone();

            foreach (PurchaseItemsViewModel PVM in PurchItems)
            {
                // All purchase items' tax rows are gathered into one table.
                PITax.Merge(PVM.TaxConf);
            }

            // Header totals are sums over every item, rounded to 2 places; items with ItemId 0 are
            // included here even though they are left out of the saved item table.
            SavePurchase.ItemTotal = Math.Round(PurchItems.Sum(Pi => Pi.ItemTotal), 2);
            SavePurchase.TaxAbleAmt = Math.Round(PurchItems.Sum(Pi => Pi.Taxable), 2);
            SavePurchase.TaxTotal = Math.Round(PurchItems.Sum(Pi => Pi.TaxTot), 2);
            SavePurchase.LineDiscountTotalAmt = Math.Round(PurchItems.Sum(Pi => Pi.LineDiscountAmountTot), 2);
            SavePurchase.LineSchemeTotalAmt = Math.Round(PurchItems.Sum(Pi => Pi.LineSchemeAmountTot), 2);



            // Groups IsDisplayed tax rows by LedgerId, TaxComponentName and IsLedger and sums
            // ComputedAmount; FinalAmount starts as a decimal 0 column so that an Expression can
            // be set on it later.
            var dt = from r in PITax.AsEnumerable()
                     where r.Field<bool>("IsDisplayed").Equals(true)
                     group r by new
                     {
                         LedgerId = r.Field<Int32>("LedgerId"),
                         LedgerName = r.Field<String>("TaxComponentName"),
                         IsLedger = r.Field<Boolean>("IsLedger")
                     } into g
                     select new
                     {
                         LedgerId = g.Key.LedgerId,
                         LedgerName = g.Key.LedgerName,
                         IsLedger = g.Key.IsLedger,
                         ValueConverter = Convert.ToDecimal(1),
                         Amount = g.Sum(x => x.Field<decimal>("ComputedAmount")),
                         FinalAmount = Convert.ToDecimal(0)
                     };


            DataTable dtx = new DataTable();
            // The groups become a DataTable for the name-based lookups and filter strings below.
            dtx = Util.ToDataTable(dt.ToList());

            // The LINESCHEMEAMOUNT group is made to subtract: ValueConverter -1 turns Amount 50
            // into FinalAmount -50. If no such group exists, including when no item has any
            // displayed tax row, First throws InvalidOperationException, which leaves
            // MigratePurchaseVouchers.
            DataRow ir = dtx.AsEnumerable().Where(r => ((string)r["LedgerName"]).Equals("LINESCHEMEAMOUNT")).First();
            ir["ValueConverter"] = Convert.ToDecimal(-1);

            DataTable dt3 = new DataTable();
            // Qualifying groups have a positive Amount or the IsLedger flag.
            if (dtx.Select("Amount > '0' or IsLedger=1").Count() > 0)
            {
                // CopyToDataTable copies the rows with their current ValueConverter, so the -1 set
                // above carries into dt3.
                dt3 = dtx.Select("Amount > '0' or IsLedger=1").CopyToDataTable();

                // From here FinalAmount = Amount * ValueConverter is computed per row of dt3.
                dt3.Columns["FinalAmount"].Expression = "Amount * ValueConverter";

                SavePurchase.PurchaseAccountVal = Math.Round(Convert.ToDouble(dt3.Compute("Sum(FinalAmount)", "LedgerName='PURCHASE ACCOUNT'").ToString()), 2);

                // Sums FinalAmount over IsLedger groups, so LINESCHEMEAMOUNT reduces the total
                // when it is flagged IsLedger. Example: PURCHASE ACCOUNT 1000, a tax ledger 120
                // and LINESCHEMEAMOUNT 50, all IsLedger, give 1000 + 120 - 50 = 1070.
                TotTaxAmt = Math.Round(Convert.ToDouble(dt3.Compute("Sum(FinalAmount)", "IsLedger=1").ToString()), 2);

                // An empty filter selects all rows, so this tests that the PURCH heads exist.
                if (AccTotals.Select("").Count() > 0)
                {

                    // Surcharge heads take their Amount from their parent head first, so the Disc
                    // AftTax amount set earlier by the caller is already in place.
                    ComputeSubLedgerValues(AccTotals);
                    // The heads table gets the same FinalAmount expression, so a head with
                    // ValueConverter -1 subtracts.
                    AccTotals.Columns["FinalAmount"].Expression = "Amount * ValueConverter";

                    // Adds the heads' FinalAmount, ignoring LedgerId 0. Example: 1070 from the tax
                    // ledgers and a discount head of 12.5 at ValueConverter -1 give 1057.50.
                    AccTotsVal = TotTaxAmt + Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(FinalAmount)", "LedgerId<>0").ToString()), 2);

                }
                else
                {
                    AccTotsVal = TotTaxAmt + 0;
                }

                // Continuing the example, 1057.50 rounds half to even to 1058, so RoundOff is 0.50
                // and GrandTotal 1058.
                SavePurchase.RoundOff = Math.Round(Math.Round(AccTotsVal) - AccTotsVal, 2);
                SavePurchase.GrandTotal = AccTotsVal + SavePurchase.RoundOff;


                // Unlike the note versions, ValueConverter and FinalAmount are taken from dt3, so
                // the -1 and the negative scheme amount reach @AccountDet.
                var Amtresult = from b in dt3.AsEnumerable()
                                select new
                                {
                                    Slno = 0,
                                    LedgerId = b.Field<Int32>("LedgerId"),
                                    LedgerName = b.Field<string>("LedgerName"),
                                    Amount = b.Field<decimal>("Amount"),
                                    ValueConverter = b.Field<decimal>("ValueConverter"),
                                    FinalAmount = b.Field<decimal>("FinalAmount"),
                                    UpdateRef = Convert.ToBoolean(0),
                                    UpdateTaxRpt = Convert.ToBoolean(0),
                                    TaxId = 0,
                                    RefAmount = Convert.ToDecimal(0)
                                };


                retDt = Util.ToDataTable(Amtresult.ToList());


                // The PURCH heads are appended after the tax rows to form the complete @AccountDet
                // table.
                retDt.Merge(AccTotals);
            }

            return retDt;
        }

        /// <summary>
        ///credit note account head totals
        /// </summary>
        /// <param name="CreditNoteItems"> The credit note item details </param>        
        private DataTable CreditNoteAccountTotalsCalc(ref DataStructs.SaveCreditNote SaveCN, DataTable AccTotals, CreditNoteItemsCollection CreditNoteItems)
        {
            // Empty and column-less unless some tax group qualifies; SaveCreditNote then receives
            // that.
            DataTable retDt = new DataTable();
            CreditNoteItemsViewModel CnVm = new CreditNoteItemsViewModel();
            DataTable TaxConf;
            double TotTaxAmt = 0;


            double AccTotsVal = 0;


            // Schema-only clone for merging the credit note items' tax rows.
            TaxConf = CnVm.TaxConf.Clone();

            foreach (CreditNoteItemsViewModel CNvm in CreditNoteItems)
            {
                // Every item's tax rows are gathered, including those of items later dropped for
                // ItemId 0.
                TaxConf.Merge(CNvm.TaxConf);
            }

            // Header totals are sums of item values rounded to 2 places.
            SaveCN.ItemTotal = Math.Round(CreditNoteItems.Sum(Pi => Pi.ItemTotal), 2);
            SaveCN.TaxAbleAmt = Math.Round(CreditNoteItems.Sum(Pi => Pi.Taxable), 2);
            SaveCN.TaxTotal = Math.Round(CreditNoteItems.Sum(Pi => Pi.TaxTot), 2);
            SaveCN.LineDiscountTotalAmt = Math.Round(CreditNoteItems.Sum(Pi => Pi.LineDiscountAmountTot), 2);
            SaveCN.LineSchemeTotalAmt = Math.Round(CreditNoteItems.Sum(Pi => Pi.LineSchemeAmountTot), 2);



            // Same grouping as the debit note: IsDisplayed rows only, int ValueConverter 1, no
            // FinalAmount column and no LINESCHEMEAMOUNT sign flip.
            var dt = from r in TaxConf.AsEnumerable()
                     where r.Field<bool>("IsDisplayed").Equals(true)
                     group r by new
                     {
                         LedgerId = r.Field<Int32>("LedgerId"),
                         LedgerName = r.Field<String>("TaxComponentName"),
                         IsLedger = r.Field<Boolean>("IsLedger")
                     } into g
                     let list = g.ToList()
                     select new
                     {
                         LedgerId = g.Key.LedgerId,
                         LedgerName = g.Key.LedgerName,
                         IsLedger = g.Key.IsLedger,
                         ValueConverter = 1,
                         Amount = list.Sum(x => x.Field<decimal>("ComputedAmount"))
                     };


            DataTable dtx = new DataTable();
            dtx = Util.ToDataTable(dt.ToList());


            DataTable dt3 = new DataTable();
            // Positive or IsLedger groups qualify; if none do, nothing below runs and an empty
            // table is returned.
            if (dtx.Select("Amount > '0' or IsLedger=1").Count() > 0)
            {

                dt3 = dtx.Select("Amount > '0' or IsLedger=1").CopyToDataTable();
                SaveCN.CreditNoteAccountVal = Math.Round(Convert.ToDouble(dt3.Compute("Sum(Amount)", "LedgerName='SALES RETURN ACCOUNT'").ToString()), 2);

                // Sum of Amount over IsLedger groups, with no sign adjustment.
                TotTaxAmt = Math.Round(Convert.ToDouble(dt3.Compute("Sum(Amount)", "IsLedger=1").ToString()), 2);

                if (AccTotals.Select("").Count() > 0)
                {

                    // Surcharge heads are recomputed from their parents before the heads are
                    // totalled.
                    ComputeSubLedgerValues(AccTotals);
                    AccTotals.Columns["FinalAmount"].Expression = "Amount * ValueConverter";

                    // Adds CREDITNOTE heads with non-zero LedgerId through their FinalAmount
                    // expression.
                    AccTotsVal = TotTaxAmt + Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(FinalAmount)", "LedgerId<>0").ToString()), 2);

                }
                else
                {
                    AccTotsVal = TotTaxAmt + 0;
                }

                // Round-off as for debit notes: 845.25 gives RoundOff -0.25 and GrandTotal 845.
                SaveCN.RoundOff = Math.Round(Math.Round(AccTotsVal) - AccTotsVal, 2);
                SaveCN.GrandTotal = AccTotsVal + SaveCN.RoundOff;


                var Amtresult = from b in dt3.AsEnumerable()
                                select new
                                {
                                    // Account rows take FinalAmount equal to Amount and
                                    // ValueConverter 1.0, matching the no-flip grouping above.
                                    Slno = 0,
                                    LedgerId = b.Field<Int32>("LedgerId"),
                                    LedgerName = b.Field<string>("LedgerName"),
                                    Amount = b.Field<decimal>("Amount"),
                                    ValueConverter = Convert.ToDecimal(1.0),
                                    FinalAmount = b.Field<decimal>("Amount"),
                                    UpdateRef = Convert.ToBoolean(0),
                                    UpdateTaxRpt = Convert.ToBoolean(0),
                                    TaxId = 0,
                                    RefAmount = Convert.ToDecimal(0)
                                };


                retDt = Util.ToDataTable(Amtresult.ToList());


                // CREDITNOTE heads follow the tax rows in the returned table.
                retDt.Merge(AccTotals);
            }

            return retDt;
        }

        /// <summary>
        ///sales account head totals
        /// </summary>
        /// <param name="SalesItems"> The sales item details </param>        
        private DataTable SalesAccountTotalsCalc(ref DataStructs.SaveSales SaveSales, DataTable AccTotals, SalesItemsCollection SalesItems)
        {
            // Remains an empty, column-less table when nothing qualifies.
            DataTable retDt = new DataTable();
            SalesItemsViewModel SiVm = new SalesItemsViewModel();
            DataTable SITax;
            double TotTaxAmt = 0;


            double AccTotsVal = 0;


            // Schema-only clone for merging the sale items' tax rows.
            SITax = SiVm.TaxConf.Clone();

            foreach (SalesItemsViewModel PVM in SalesItems)
            {
                // Collects every sale item's tax rows into one table.
                SITax.Merge(PVM.TaxConf);
            }

            // Header totals are item sums rounded to 2 places.
            SaveSales.ItemTotal = Math.Round(SalesItems.Sum(Pi => Pi.ItemTotal), 2);
            SaveSales.TaxAbleAmt = Math.Round(SalesItems.Sum(Pi => Pi.Taxable), 2);
            SaveSales.TaxTotal = Math.Round(SalesItems.Sum(Pi => Pi.TaxTot), 2);
            SaveSales.LineDiscountTotalAmt = Math.Round(SalesItems.Sum(Pi => Pi.LineDiscountAmountTot), 2);
            SaveSales.LineSchemeTotalAmt = Math.Round(SalesItems.Sum(Pi => Pi.LineSchemeAmountTot), 2);



            // Same grouping as purchases, with a decimal ValueConverter 1 and a placeholder
            // FinalAmount column.
            var dt = from r in SITax.AsEnumerable()
                     where r.Field<bool>("IsDisplayed").Equals(true)
                     group r by new
                     {
                         LedgerId = r.Field<Int32>("LedgerId"),
                         LedgerName = r.Field<String>("TaxComponentName"),
                         IsLedger = r.Field<Boolean>("IsLedger")
                     } into g
                     select new
                     {
                         LedgerId = g.Key.LedgerId,
                         LedgerName = g.Key.LedgerName,
                         IsLedger = g.Key.IsLedger,
                         ValueConverter = Convert.ToDecimal(1),
                         Amount = g.Sum(x => x.Field<decimal>("ComputedAmount")),
                         FinalAmount = Convert.ToDecimal(0)
                     };


            DataTable dtx = new DataTable();
            dtx = Util.ToDataTable(dt.ToList());

            // Guarded only against an empty group list: with at least one displayed tax group but
            // none named LINESCHEMEAMOUNT, First still throws. With no groups the next test also
            // fails and an empty table is returned.
            if (dtx.Select("").Count() > 0)
            {
                DataRow ir = dtx.AsEnumerable().Where(r => ((string)r["LedgerName"]).Equals("LINESCHEMEAMOUNT")).First();
                ir["ValueConverter"] = Convert.ToDecimal(-1);
            }

            DataTable dt3 = new DataTable();

            // Positive or IsLedger groups qualify.
            if (dtx.Select("Amount > '0' or IsLedger=1").Count() > 0)
            {
                dt3 = dtx.Select("Amount > '0' or IsLedger=1").CopyToDataTable();

                // FinalAmount is computed per row, so the LINESCHEMEAMOUNT group contributes its
                // Amount with a minus sign.
                dt3.Columns["FinalAmount"].Expression = "Amount * ValueConverter";

                SaveSales.SalesAccountVal = Math.Round(Convert.ToDouble(dt3.Compute("Sum(FinalAmount)", "LedgerName='SALES ACCOUNT'").ToString()), 2);

                // Net of all IsLedger groups after the scheme sign flip.
                TotTaxAmt = Math.Round(Convert.ToDouble(dt3.Compute("Sum(FinalAmount)", "IsLedger=1").ToString()), 2);

                if (AccTotals.Select("").Count() > 0)
                {

                    // Surcharge heads derive their Amount from parent heads before totalling,
                    // after the caller has set "Disc AftTax Paid".
                    ComputeSubLedgerValues(AccTotals);
                    AccTotals.Columns["FinalAmount"].Expression = "Amount * ValueConverter";

                    // Adds the SALES heads' FinalAmount for rows with non-zero LedgerId.
                    AccTotsVal = TotTaxAmt + Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(FinalAmount)", "LedgerId<>0").ToString()), 2);

                }
                else
                {
                    AccTotsVal = TotTaxAmt + 0;
                }

                // Same half-to-even round-off as the other totals methods: 2499.49 gives +0.51 and
                // GrandTotal 2500.
                SaveSales.RoundOff = Math.Round(Math.Round(AccTotsVal) - AccTotsVal, 2);
                SaveSales.GrandTotal = AccTotsVal + SaveSales.RoundOff;


                // ValueConverter and FinalAmount come from dt3, so the negative scheme amount is
                // saved as such.
                var Amtresult = from b in dt3.AsEnumerable()
                                select new
                                {
                                    Slno = 0,
                                    LedgerId = b.Field<Int32>("LedgerId"),
                                    LedgerName = b.Field<string>("LedgerName"),
                                    Amount = b.Field<decimal>("Amount"),
                                    ValueConverter = b.Field<decimal>("ValueConverter"),
                                    FinalAmount = b.Field<decimal>("FinalAmount"),
                                    UpdateRef = Convert.ToBoolean(0),
                                    UpdateTaxRpt = Convert.ToBoolean(0),
                                    TaxId = 0,
                                    RefAmount = Convert.ToDecimal(0)
                                };


                retDt = Util.ToDataTable(Amtresult.ToList());


                // SALES heads are appended after the tax rows.
                retDt.Merge(AccTotals);
            }

            return retDt;
        }

        /// <summary>
        ///Computes sub ledger values
        /// </summary>
        private void ComputeSubLedgerValues(DataTable AccTotals)
        {
            // An empty heads table needs no surcharge work.
            if (AccTotals.Rows.Count != 0)
            {
                // Selects heads flagged IsSurcharge; the table must have that column, or Select
                // throws EvaluateException.
                string SearchExp = "IsSurcharge = 1";

                DataRow[] FoundRows;

                // Use the Select method to find all rows matching the filter.
                FoundRows = AccTotals.Select(SearchExp);

                // Rows are updated in the order Select returns them; a surcharge whose parent is
                // itself a surcharge reads the parent's Amount as it stands then, recomputed only
                // if the parent came earlier.
                for (int I = 0; I < FoundRows.Length; I++)
                {
                    int LedgerId = 0;
                    // LedgerId is read through its string form, so any integer-typed column works
                    // here, but GetSubLedgerVal casts the column to int.
                    LedgerId = Convert.ToInt32(FoundRows[I]["LedgerId"].ToString());

                    // Overwrites Amount in place on the caller's table; this rounding repeats the
                    // one inside GetSubLedgerVal.
                    FoundRows[I]["Amount"] = Math.Round(GetSubLedgerVal(AccTotals, LedgerId), 2);

                }
            }

        }

        /// <summary>
        ///Computes sub ledger values
        /// </summary>
        private double GetSubLedgerVal(DataTable Dat, int LedgerId)
        {
            int PLedgId = 0;
            double PLedgAmt = 0;

            // Finds the surcharge row by LedgerId; duplicates resolve to the first row, no match
            // throws, and the (int) cast needs an int LedgerId column.
            DataRow iRow = Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(LedgerId)).First();

            // The parent ledger id is stored on the surcharge row itself.
            PLedgId = Convert.ToInt32(iRow["SurchargeParentLedger"].ToString());

            // SurchargePercent is read from the same row, found again by the same query.
            PLedgAmt = Convert.ToDouble(Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(LedgerId)).First()["SurchargePercent"].ToString());

            // Surcharge = parent Amount × percent / 100, rounded to 2 places; for example, parent
            // 240.00 at 12.5 gives 30.00. The parent row must be in the same table or First
            // throws.
            return Math.Round(((Convert.ToDouble(Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]).Equals(PLedgId)).First()["Amount"].ToString()) * PLedgAmt) / 100), 2);
        }

        /// <summary>
        ///Gets purchase item values
        /// </summary>
        private PurchaseItemsCollection GetPurchaseItemsCollection(DataTable ChidDet, string DestDb, int SupId)
        {
            // Serial numbers start at 1 and follow source row order; they become Slno in the saved
            // item table.
            int slno = 1;
            int ItemID = 0;
            double Qty = 0;
            double FQty = 0;
            double MRP = 0;
            double Rate = 0;
            double DiscAmt = 0;
            double SchAmt = 0;

           
            // Items are added in source order.
            PurchaseItemsCollection PrchCol = new PurchaseItemsCollection();
           PurchaseItemsViewModel PvM = new PurchaseItemsViewModel();


            foreach (DataRow dr in ChidDet.Rows)
            {
                // Each column is parsed from its trimmed text; a DBNull becomes an empty string,
                // Convert throws FormatException, and that ends the purchase migration for all
                // remaining bills.
                ItemID = Convert.ToInt32(dr["ItemId"].ToString().Trim());
                Qty = Convert.ToDouble(dr["Quantity"].ToString().Trim());
                FQty = Convert.ToDouble(dr["FreeQty"].ToString().Trim());
                MRP = Convert.ToDouble(dr["Mrp"].ToString().Trim());
                Rate = Convert.ToDouble(dr["Rate"].ToString().Trim());
                DiscAmt = Convert.ToDouble(dr["DiscountAmount"].ToString().Trim());
                SchAmt = Convert.ToDouble(dr["SchemeAmount"].ToString().Trim());

                // Each item costs three destination round trips: GetItemDET plus the purchase and
                // sales tax configuration queries.
                PvM = PurchItemsVM(ItemID, slno, DestDb, SupId);

                // Source values overwrite the destination defaults PurchItemsVM loaded (MRP, last
                // purchase rate, selling rate) and must be set before CalculateValues, which works
                // from them.
                PvM.MRP = MRP;
                PvM.Qty = Qty;
                PvM.InputRate = Rate;
                PvM.LineDiscountAmount = DiscAmt;
                PvM.LineSchemeAmount = SchAmt;
                PvM.FQty = FQty;
                // The source row's SelRate replaces the destination item's selling rate loaded in
                // PurchItemsVM.
                PvM.SellinPriceOnLc = Convert.ToDouble( dr["SelRate"].ToString().Trim());

                // Run after every input is set; PurchAccountTotalsCalc and GetPurchItemDet read
                // the fields it leaves on the view model.
                PvM.CalculateValues();

                // The serial number advances even for items whose destination lookup returned
                // nothing.
                slno = slno + 1;
                PrchCol.Add(PvM);
            }



            return PrchCol;
        }

        /// <summary>
        /// Builds one purchase line from the destination's item record. If GetItemDET returns no
        /// rows the view model comes back as constructed, with no ItemId, units or tax
        /// configuration set; with several rows each overwrites the scalar fields and adds three
        /// more unit entries.
        /// </summary>
        private PurchaseItemsViewModel PurchItemsVM(int Id, int i, string DestDb, int SupId)
        {
            PurchaseItemsViewModel retPvM = new PurchaseItemsViewModel();


            DataTable ItemTaxSetTaxSetCod = new DataTable();

            ItemTaxSetTaxSetCod.Clear();

            // Calls GetPurchItemDet(int, string), the overload that queries the destination; the
            // overload taking a collection builds the save table instead.
            foreach (DataRow dr in GetPurchItemDet(Id, DestDb).Rows)
            {
                retPvM.Slno = i;

                retPvM.ItemName = (string)dr["ItemName"];

                retPvM.MRP = Convert.ToDouble(dr["Mrp"]);

                retPvM.OrdSeries = string.Empty;
                retPvM.ItemId = Convert.ToInt32(dr["ItemId"].ToString());
                retPvM.ItemBaseUnitId = (int)dr["UnitId"];
                retPvM.ItemBaseUnitName = (string)dr["UnitName"];
                // The input unit list offers the base unit name plus OUTER and CASES.
                retPvM._InputUnitList.Add((string)dr["UnitName"]);
                retPvM._InputUnitList.Add("OUTER");
                retPvM._InputUnitList.Add("CASES");
                // Unit and InputRate default to the item's last purchase values; InputRate is
                // replaced from the source bill afterwards, Unit is not.
                retPvM.Unit = (string)dr["LastPInputUnit"];
                retPvM.InputRate = Convert.ToDouble(dr["LastPInputRate"]);
                retPvM.ItemTaxConfId = (int)dr["TaxConfId"];
                retPvM.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                retPvM.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                retPvM.OuterPerCase = (int)dr["OuterPerCase"];
                retPvM.NosPerOuter = (int)dr["NosPerOuter"];
                retPvM.MaintainBatch = (bool)dr["MaintainBatch"];
                retPvM.MaintainPartNo = (bool)dr["MaintainPartNo"];
                retPvM.MrpTax = (bool)dr["MrpTax"];
                retPvM.MrpInclOfTax = (bool)dr["MrpIncTax"];
                retPvM.TaxableInclusiveOfScheme = (bool)dr["TaxableInclusiveOfScheme"];
                retPvM.AllowDecimalQty = (bool)dr["AllowDecimal"];
                retPvM.SellinPriceOnLc = Convert.ToDouble(dr["SelRate"]);
                // Purchase tax rows depend on the bill's ledger, the item and its tax
                // configuration, with transaction type P.
                retPvM.TaxConf = GetTaxConf(SupId, retPvM.ItemId, retPvM.ItemTaxConfId, "P", DestDb);
                // Sales tax rows use the fixed ledger value 24, item 0 and type S, whatever the
                // bill's ledger is.
                retPvM.SalesTaxConf = GetTaxConf(24, 0, retPvM.ItemTaxConfId, "S", DestDb);
            }
            return retPvM;
        }

        /// <summary>
        ///Fills purchase master details
        /// </summary>
        private DataStructs.SavePurchase FillPurchaseMasterDet(DataRow Dr)
        {
            DataStructs.SavePurchase PDs = new DataStructs.SavePurchase();

            PDs.PurchaseId = 0;
            // Series is trimmed, so it matches the trimmed value used for the item query.
            PDs.Series = Dr["Series"].ToString().Trim();
            PDs.Vno = Convert.ToInt32(Dr["Vno"].ToString().Trim());
            PDs.FinYear = Convert.ToInt32(Dr["FinYear"].ToString().Trim());
            // Dates go through their string form and back, both in the current culture; a DBNull
            // date becomes an empty string and throws FormatException.
            PDs.BillDate = Convert.ToDateTime(Dr["BillDate"].ToString().Trim());
            PDs.InvDate = Convert.ToDateTime(Dr["InvDate"].ToString().Trim());
            PDs.SupInvNo = Dr["SupInvNo"].ToString().Trim();
            PDs.LedgerId = Convert.ToInt32(Dr["LedgerId"].ToString().Trim());
            PDs.GodownId = Convert.ToInt32(Dr["GodownId"].ToString().Trim());
            // Fixed header settings: no VAT on MRP, automatic round-off, and no against-voucher
            // reference.
            PDs.IsVatOnMrp = false;
            PDs.AutoRoundOff = true;
            PDs.Narration = Dr["Narration"].ToString().Trim();
            PDs.AgnstSeries = "";
            PDs.AgnstVno = 0;
            PDs.AgnstFinYear = 0;
            // Stored on the struct and copied by the caller into the "Disc AftTax Recived" head.
            PDs.DiscAftTaxAmt = Convert.ToDouble(Dr["DiscAftTax"].ToString().Trim());
            return PDs;
        }

        /// <summary>
        ///Fills debit note master details
        /// </summary>
        private DataStructs.SaveDebitNote FillDebitNoteMasterDet(DataRow Dr)
        {
            DataStructs.SaveDebitNote PDs = new DataStructs.SaveDebitNote();

            PDs.DebitNoteId = 0;
            PDs.Series = Dr["Series"].ToString().Trim();
            PDs.Vno = Convert.ToInt32(Dr["Vno"].ToString().Trim());
            PDs.FinYear = Convert.ToInt32(Dr["FinYear"].ToString().Trim());
            // The debit note date comes from the source TrnDate column.
            PDs.BillDate = Convert.ToDateTime(Dr["TrnDate"].ToString().Trim());
            PDs.LedgerId = Convert.ToInt32(Dr["LedgerId"].ToString().Trim());
            PDs.GodownId = Convert.ToInt32(Dr["GodownId"].ToString().Trim());
            // Same fixed settings as purchases: no VAT on MRP, automatic round-off, no
            // against-voucher reference.
            PDs.IsVatOnMrp = false;
            PDs.AutoRoundOff = true;
            PDs.Narration = Dr["Narration"].ToString().Trim();
            PDs.AgnstSeries = "";
            PDs.AgnstVno = 0;
            PDs.AgnstFinYear = 0;
            return PDs;
        }

        /// <summary>
        /// Get Debit item values
        /// </summary>
        private DebitNoteItemsCollection GetDebitNoteItemsCollection(DataTable ChidDet, string DestDb, int SupId)
        {
            // Serial numbers follow source row order, starting at 1.
            int slno = 1;
            int ItemID = 0;
            double Qty = 0;
            double MRP = 0;
            double Rate = 0;

            DebitNoteItemsCollection DbtNteCol = new DebitNoteItemsCollection();
            DebitNoteItemsViewModel DnoteVM = new DebitNoteItemsViewModel();


            foreach (DataRow dr in ChidDet.Rows)
            {
                ItemID = Convert.ToInt32(dr["ItemId"].ToString().Trim());
                Qty = Convert.ToDouble(dr["Quantity"].ToString().Trim());
                MRP = Convert.ToDouble(dr["Mrp"].ToString().Trim());
                // Rate comes from ItemRate; free quantity, discount and scheme amounts are not
                // taken from the source for debit notes.
                Rate = Convert.ToDouble(dr["ItemRate"].ToString().Trim());

                // One GetSalableItemDET query and one tax configuration query per line.
                DnoteVM = DebitNoteItemsVM(ItemID, slno, DestDb, SupId);

                // The bill reference stays text: BillDate is the raw AgnstBillDate and BillVno the
                // raw AgnstBillNo, which GetDebitNoteItemDet reparses and copies respectively.
                DnoteVM.BillDate = dr["AgnstBillDate"].ToString().Trim();
                DnoteVM.BillVno = dr["AgnstBillNo"].ToString().Trim();
                DnoteVM.MRP = MRP;
                DnoteVM.Qty = Qty;
                DnoteVM.InputRate = Rate;

                // IsDamaged must stringify to "True" or "False".
                DnoteVM.IsDamaged = Convert.ToBoolean(dr["IsDamaged"].ToString().Trim());

                // Called after the source values are set, so its results reflect the note's
                // quantity and rate.
                DnoteVM.CalculateValues();

               
                slno = slno + 1;
                DbtNteCol.Add(DnoteVM);
            }



            return DbtNteCol;
        }

        /// <summary>
        /// Reads the item through GetSalableItemDET rather than the purchase lookup; the default
        /// rate is the selling rate, and tax configuration uses type D with the note's ledger.
        /// </summary>
        private DebitNoteItemsViewModel DebitNoteItemsVM(int Id, int i, string DestDb, int SupId)
        {
            DebitNoteItemsViewModel retPvM = new DebitNoteItemsViewModel();


            DataTable ItemTaxSetTaxSetCod = new DataTable();

            ItemTaxSetTaxSetCod.Clear();

            foreach (DataRow dr in GetSalesItemDet(Id, DestDb).Rows)
            {
                retPvM.Slno = i;

                retPvM.ItemName = (string)dr["ItemName"];
                retPvM.ItemId = Convert.ToInt32(dr["ItemId"].ToString());
                retPvM.ItemBaseUnitId = (int)dr["UnitId"];
                retPvM.ItemBaseUnitName = (string)dr["UnitName"];
                // Base unit plus OUTER and CASES, added again for every row the lookup returns.
                retPvM._InputUnitList.Add((string)dr["UnitName"]);
                retPvM._InputUnitList.Add("OUTER");
                retPvM._InputUnitList.Add("CASES");
                retPvM.Unit = (string)dr["LastSInputUnit"];
                retPvM.InputRate = Convert.ToDouble(dr["SelRate"]);
                retPvM.MRP = Convert.ToDouble(dr["Mrp"]);
                retPvM.ItemTaxConfId = (int)dr["TaxConfId"];
                retPvM.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                retPvM.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                retPvM.OuterPerCase = (int)dr["OuterPerCase"];
                retPvM.NosPerOuter = (int)dr["NosPerOuter"];
                retPvM.MaintainBatch = (bool)dr["MaintainBatch"];
                retPvM.MaintainPartNo = (bool)dr["MaintainPartNo"];
                retPvM.MrpTax = (bool)dr["MrpTax"];
                retPvM.MrpInclOfTax = (bool)dr["MrpIncTax"];
                // IsTaxable is forced true, and the debit note path does not change it afterwards.
                retPvM.IsTaxable = true;
                retPvM.TaxableInclusiveOfScheme = (bool)dr["TaxableInclusiveOfScheme"];
                retPvM.TaxConf = GetTaxConf(SupId, retPvM.ItemId, retPvM.ItemTaxConfId, "D", DestDb);
                retPvM.BaseUnitRate = Convert.ToDouble(dr["DefaultSelRate"]);
                retPvM.AllowDecimalQty = (bool)dr["AllowDecimal"];
                // LandingCost is the destination item's Cost column.
                retPvM.LandingCost = Convert.ToDouble(dr["Cost"]);
            }
            return retPvM;
        }


        /// <summary>
        ///Fills sales master details
        /// </summary>
        private DataStructs.SaveSales FillSalesMasterDet(DataRow Dr)
        {
            DataStructs.SaveSales PDs = new DataStructs.SaveSales();

            PDs.SalesId = 0;
            // Trimmed Series, matching the item query key.
            PDs.Series = Dr["Series"].ToString().Trim();
            PDs.Vno = Convert.ToInt32(Dr["Vno"].ToString().Trim());
            PDs.FinYear = Convert.ToInt32(Dr["FinYear"].ToString().Trim());
            // BillDate must parse in the current culture, or FormatException ends the sales loop.
            PDs.BillDate = Convert.ToDateTime(Dr["BillDate"].ToString().Trim());
            PDs.LedgerId = Convert.ToInt32(Dr["LedgerId"].ToString().Trim());
            PDs.GodownId = Convert.ToInt32(Dr["GodownId"].ToString().Trim());
            PDs.IsVatOnMrp = false;
            PDs.AutoRoundOff = true;
            PDs.Narration = Dr["Narration"].ToString().Trim();
            PDs.AgnstSeries = "";
            PDs.AgnstVno = 0;
            PDs.AgnstFinYear = 0;
            // Salesman 25, deliveryman 26, price list 1 and billing address 1 are fixed for every
            // migrated bill rather than read from the source.
            PDs.SalesmanId = 25;
            PDs.DeliverymanId = 26;
            PDs.PriceListId = 1;
            // IsCash must stringify to "True" or "False"; a bit column does, an integer 1 does
            // not.
            PDs.IsCash = Convert.ToBoolean(Dr["IsCash"].ToString().Trim());
            PDs.BalancePaid = 0;
            PDs.CashRecived = 0;

            
            PDs.CreditCardHolderName = string.Empty;
            PDs.CreditCardNumber = string.Empty;
            PDs.PrivilageCardCode = 0;
            PDs.UseAdditionalInfoOnBill = false;
            PDs.BillingAddressId = 1;
            PDs.DiscAftTaxAmt = Convert.ToDouble(Dr["DiscAftTax"].ToString().Trim());
            // PurchaseOrderDate is the time of migration, not a source value.
            PDs.PurchaseOrderDate = DateTime.Now; 
            PDs.PurchaseOrderNumber = string.Empty;
            PDs.DispatchThrough = string.Empty;
            PDs.VehicleNumber = string.Empty;
            PDs.DriverName = string.Empty;
            PDs.DeliveryNoteNumber = string.Empty;
            PDs.GatePassNumber = string.Empty;
            // No bill-level cash discount percentage is carried over.
            PDs.BillCashDiscPer = 0;

            
            return PDs;
        }

        /// <summary>
        /// Header for a stock journal: source and destination godown are both fixed at 1, and the
        /// transaction date comes from TrnDate.
        /// </summary>
        private DataStructs.SaveStockJournal FillStockJournalMasterDet(DataRow Dr)
        {
            DataStructs.SaveStockJournal PDs = new DataStructs.SaveStockJournal();

            PDs.StkJournalId = 0;
            PDs.Series = Dr["Series"].ToString().Trim();
            PDs.Vno = Convert.ToInt32(Dr["Vno"].ToString().Trim());
            PDs.FinYear = Convert.ToInt32(Dr["FinYear"].ToString().Trim());
            PDs.TransactionDate = Convert.ToDateTime(Dr["TrnDate"].ToString().Trim());
            // Both godowns are set to the same fixed value whatever the source row holds.
            PDs.SourceGodown = 1;
            PDs.DestinationGodown = 1;
            
            
            return PDs;
        }

        /// <summary>
        ///Fills credit note master details
        /// </summary>
        private DataStructs.SaveCreditNote FillCreditNoteMasterDet(DataRow Dr)
        {
            DataStructs.SaveCreditNote PDs = new DataStructs.SaveCreditNote();

            PDs.CreditNoteId = 0;
            PDs.Series = Dr["Series"].ToString().Trim();
            PDs.Vno = Convert.ToInt32(Dr["Vno"].ToString().Trim());
            PDs.FinYear = Convert.ToInt32(Dr["FinYear"].ToString().Trim());
            // The credit note date comes from TrnDate.
            PDs.BillDate = Convert.ToDateTime(Dr["TrnDate"].ToString().Trim());
            PDs.LedgerId = Convert.ToInt32(Dr["LedgerId"].ToString().Trim());
            PDs.GodownId = Convert.ToInt32(Dr["GodownId"].ToString().Trim());
            PDs.IsVatOnMrp = false;
            PDs.AutoRoundOff = true;
            PDs.Narration = Dr["Narration"].ToString().Trim();
            PDs.AgnstSeries = "";
            PDs.AgnstVno = 0;
            PDs.AgnstFinYear = 0;
            // Unlike sales, salesman and deliveryman come from the source row's SalesManId and
            // DelManId.
            PDs.SalesmanId = Convert.ToInt32(Dr["SalesManId"].ToString().Trim());
            PDs.DeliverymanId = Convert.ToInt32(Dr["DelManId"].ToString().Trim());
            PDs.BillingAddressId = 1;
            return PDs;
        }


        /// <summary>
        /// Get credit  note item values
        /// </summary>
        private CreditNoteItemsCollection GetCreditNoteItemsCollection(DataTable ChidDet, string DestDb, int SupId)
        {
            // Serial numbers follow source row order from 1.
            int slno = 1;
            int ItemID = 0;
            double Qty = 0;
            double MRP = 0;
            double Rate = 0;

            CreditNoteItemsCollection CreditNoteItemsCol = new CreditNoteItemsCollection();
            CreditNoteItemsViewModel CreditNoteItemVM = new CreditNoteItemsViewModel();


            foreach (DataRow dr in ChidDet.Rows)
            {
                ItemID = Convert.ToInt32(dr["ItemId"].ToString().Trim());
                Qty = Convert.ToDouble(dr["Quantity"].ToString().Trim());
                MRP = Convert.ToDouble(dr["Mrp"].ToString().Trim());
                // Rate comes from ItemRate, as for debit notes.
                Rate = Convert.ToDouble(dr["ItemRate"].ToString().Trim());

                CreditNoteItemVM = CreditNoteItemsVM(ItemID, slno, DestDb, SupId);

                CreditNoteItemVM.BillDate = dr["AgnstBillDate"].ToString().Trim();
                CreditNoteItemVM.BillSeries = dr["AgnstBillSeries"].ToString().Trim();
                // BillVno must be an integer here, whereas the debit note keeps AgnstBillNo as
                // text.
                CreditNoteItemVM.BillVno = Convert.ToInt32(dr["AgnstBillNo"].ToString().Trim());
                CreditNoteItemVM.MRP = MRP;
                CreditNoteItemVM.Qty = Qty;
                CreditNoteItemVM.InputRate = Rate;

                // VatAmt decides taxability: "0.00" gives false and "5.40" gives true. This
                // overrides the true that CreditNoteItemsVM set.
                CreditNoteItemVM.IsTaxable = Convert.ToDouble(dr["VatAmt"].ToString().Trim()) == 0 ? false : true;
                CreditNoteItemVM.IsDamaged = Convert.ToBoolean(dr["IsDamaged"].ToString().Trim());

                // Runs after IsTaxable and IsDamaged are set, so both affect its results.
                CreditNoteItemVM.CalculateValues();


                slno = slno + 1;
                CreditNoteItemsCol.Add(CreditNoteItemVM);
            }



            return CreditNoteItemsCol;
        }

        /// <summary>
        /// Same lookup and defaults as DebitNoteItemsVM, with tax transaction type C.
        /// </summary>
        private CreditNoteItemsViewModel CreditNoteItemsVM(int Id, int i, string DestDb, int SupId)
        {
            CreditNoteItemsViewModel retPvM = new CreditNoteItemsViewModel();


            DataTable ItemTaxSetTaxSetCod = new DataTable();

            ItemTaxSetTaxSetCod.Clear();

            foreach (DataRow dr in GetSalesItemDet(Id, DestDb).Rows)
            {
                retPvM.Slno = i;

                retPvM.ItemName = (string)dr["ItemName"];
                retPvM.ItemId = Convert.ToInt32(dr["ItemId"].ToString());
                retPvM.ItemBaseUnitId = (int)dr["UnitId"];
                retPvM.ItemBaseUnitName = (string)dr["UnitName"];
                retPvM._InputUnitList.Add((string)dr["UnitName"]);
                retPvM._InputUnitList.Add("OUTER");
                retPvM._InputUnitList.Add("CASES");
                retPvM.Unit = (string)dr["LastSInputUnit"];
                retPvM.InputRate = Convert.ToDouble(dr["SelRate"]);
                retPvM.MRP = Convert.ToDouble(dr["Mrp"]);
                retPvM.ItemTaxConfId = (int)dr["TaxConfId"];
                retPvM.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                retPvM.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                retPvM.OuterPerCase = (int)dr["OuterPerCase"];
                retPvM.NosPerOuter = (int)dr["NosPerOuter"];
                retPvM.MaintainBatch = (bool)dr["MaintainBatch"];
                retPvM.MaintainPartNo = (bool)dr["MaintainPartNo"];
                retPvM.MrpTax = (bool)dr["MrpTax"];
                retPvM.MrpInclOfTax = (bool)dr["MrpIncTax"];
                retPvM.IsTaxable = true;
                retPvM.TaxableInclusiveOfScheme = (bool)dr["TaxableInclusiveOfScheme"];
                // Credit note tax rows use type C with the note's ledger.
                retPvM.TaxConf = GetTaxConf(SupId, retPvM.ItemId, retPvM.ItemTaxConfId, "C", DestDb);
                retPvM.BaseUnitRate = Convert.ToDouble(dr["DefaultSelRate"]);
                retPvM.AllowDecimalQty = (bool)dr["AllowDecimal"];
                retPvM.LandingCost = Convert.ToDouble(dr["Cost"]);
            }
            return retPvM;
        }

        /// <summary>
        /// Get sales item values
        /// </summary>
        private SalesItemsCollection GetSalesItemsCollection(DataTable ChidDet, string DestDb, int SupId)
        {
            // Serial numbers start at 1 in source order.
            int slno = 1;
            int ItemID = 0;
            double Qty = 0;
            double FQty = 0;
            double MRP = 0;
            double Rate = 0;
            double DiscAmt = 0;
            double SchAmt = 0;
            double RplQty = 0;

            SalesItemsCollection SaleCol = new SalesItemsCollection();
            SalesItemsViewModel SaleVM = new SalesItemsViewModel();


            foreach (DataRow dr in ChidDet.Rows)
            {
                ItemID = Convert.ToInt32(dr["ItemId"].ToString().Trim());
                Qty = Convert.ToDouble(dr["Quantity"].ToString().Trim());
                FQty = Convert.ToDouble(dr["FreeQty"].ToString().Trim());
                MRP = Convert.ToDouble(dr["Mrp"].ToString().Trim());
                Rate = Convert.ToDouble(dr["Rate"].ToString().Trim());
                DiscAmt = Convert.ToDouble(dr["DiscountAmount"].ToString().Trim());
                SchAmt = Convert.ToDouble(dr["SchemeAmount"].ToString().Trim());
                // RplQty is read only on the sales path.
                RplQty = Convert.ToDouble(dr["RplQty"].ToString().Trim());


                // SupId here is the sale's LedgerId, used for the type S tax configuration lookup.
                SaleVM = SalesItemsVM(ItemID, slno, DestDb, SupId);

                // Source values replace the destination defaults before CalculateValues runs.
                SaleVM.MRP = MRP;
                SaleVM.Qty = Qty;
                SaleVM.InputRate = Rate;
                SaleVM.FQty = FQty;
                SaleVM.RplQty = RplQty;
                SaleVM.LineDiscountAmount = DiscAmt;
                SaleVM.LineSchemeAmount = SchAmt;

                // Recalculates the line from the values just set.
                SaleVM.CalculateValues();

                slno = slno + 1;
                SaleCol.Add(SaleVM);
            }



            return SaleCol;
        }

        /// <summary>
        ///Get  salable item
        /// </summary>
        /// <param name="Id">Item Id</param>
        private SalesItemsViewModel SalesItemsVM(int Id, int i, string DestDb, int SupId)
        {
            SalesItemsViewModel retPvM = new SalesItemsViewModel();


            DataTable ItemTaxSetTaxSetCod = new DataTable();

            ItemTaxSetTaxSetCod.Clear();

            // Uses GetSalableItemDET; with no rows the view model is returned as constructed.
            foreach (DataRow dr in GetSalesItemDet(Id, DestDb).Rows)
            {
                retPvM.Slno = i;

                retPvM.ItemName = (string)dr["ItemName"];
                retPvM.ItemId = Convert.ToInt32(dr["ItemId"].ToString());
                retPvM.ItemBaseUnitId = (int)dr["UnitId"];
                retPvM.ItemBaseUnitName = (string)dr["UnitName"];
                retPvM._InputUnitList.Add((string)dr["UnitName"]);
                retPvM._InputUnitList.Add("OUTER");
                retPvM._InputUnitList.Add("CASES");
                retPvM.Unit = (string)dr["LastSInputUnit"];
                retPvM.InputRate = Convert.ToDouble(dr["SelRate"]);
                retPvM.MRP = Convert.ToDouble(dr["Mrp"]);
                retPvM.ItemTaxConfId = (int)dr["TaxConfId"];
                retPvM.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                retPvM.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                retPvM.OuterPerCase = (int)dr["OuterPerCase"];
                retPvM.NosPerOuter = (int)dr["NosPerOuter"];
                retPvM.MaintainBatch = (bool)dr["MaintainBatch"];
                retPvM.MaintainPartNo = (bool)dr["MaintainPartNo"];
                retPvM.MrpTax = (bool)dr["MrpTax"];
                retPvM.MrpInclOfTax = (bool)dr["MrpIncTax"];
                retPvM.TaxableInclusiveOfScheme = (bool)dr["TaxableInclusiveOfScheme"];
                // Sales tax rows use type S with the sale's ledger.
                retPvM.TaxConf = GetTaxConf(SupId, retPvM.ItemId, retPvM.ItemTaxConfId, "S", DestDb);
                retPvM.BaseUnitRate = Convert.ToDouble(dr["DefaultSelRate"]);
                retPvM.AllowDecimalQty = (bool)dr["AllowDecimal"];
                retPvM.OrdSeries = string.Empty;
                // Stock balance and cost are copied from the destination item record.
                retPvM.Stock = Convert.ToDouble(dr["StockBalance"]);
                retPvM.Cost = Convert.ToDouble(dr["Cost"]);
            }
            return retPvM;
        }

        /// <summary>
        ///Get stock journal item values
        /// </summary>
        private StockJournalItemsCollection GetStkJournalItemsCollection(DataTable ChidDet, string DestDb, int SupId)
        {
            // Serial numbers start at 1 in source order.
            int slno = 1;
            int ItemID = 0;
            double Qty = 0;

            double MRP = 0;
            double Rate = 0;
            double SelRate = 0;
            bool IsSubtract = false;
            bool IsDamaged = false;

            StockJournalItemsCollection SaleCol = new StockJournalItemsCollection();
            StockJournalItemsViewModel SaleVM = new StockJournalItemsViewModel();


            foreach (DataRow dr in ChidDet.Rows)
            {
                ItemID = Convert.ToInt32(dr["ItemId"].ToString().Trim());
                Qty = Convert.ToDouble(dr["Quantity"].ToString().Trim());
                MRP = Convert.ToDouble(dr["Mrp"].ToString().Trim());
                // Rate comes from Purrate and SelRate from its own column; IsSubtract and
                // IsDamaged must stringify to "True" or "False".
                Rate = Convert.ToDouble(dr["Purrate"].ToString().Trim());
                SelRate = Convert.ToDouble(dr["SelRate"].ToString().Trim());

                IsSubtract = Convert.ToBoolean(dr["IsSubtract"].ToString().Trim());
                IsDamaged = Convert.ToBoolean(dr["IsDamaged"].ToString().Trim());


                // One GetSalableItemDET query per line; no tax configuration query is made on this
                // path.
                SaleVM = StkJournalItemsVM(ItemID, slno, DestDb, SupId);

                SaleVM.MRP = MRP;
                SaleVM.Qty = Qty;
                SaleVM.InputRate = Rate;
                SaleVM.SelRate = SelRate;
                SaleVM.IsDamaged = IsDamaged;
                SaleVM.IsSubtract = IsSubtract;                
                // Runs after the quantity, rates and flags are set.
                SaleVM.CalculateValues();

                slno = slno + 1;
                SaleCol.Add(SaleVM);
            }



            return SaleCol;
        }


        /// <summary>
        /// Builds a stock journal line from GetSalableItemDET; unlike the other item builders it
        /// sets no TaxConf.
        /// </summary>
        private StockJournalItemsViewModel StkJournalItemsVM(int Id, int i, string DestDb, int SupId)
        {
            StockJournalItemsViewModel retPvM = new StockJournalItemsViewModel();


            DataTable ItemTaxSetTaxSetCod = new DataTable();

            ItemTaxSetTaxSetCod.Clear();

            foreach (DataRow dr in GetSalesItemDet(Id, DestDb).Rows)
            {
                retPvM.Slno = i;

                retPvM.ItemName = (string)dr["ItemName"];
                retPvM.ItemId = Convert.ToInt32(dr["ItemId"].ToString());
                retPvM.ItemBaseUnitId = (int)dr["UnitId"];
                retPvM.ItemBaseUnitName = (string)dr["UnitName"];
                retPvM._InputUnitList.Add((string)dr["UnitName"]);
                retPvM._InputUnitList.Add("OUTER");
                retPvM._InputUnitList.Add("CASES");
                retPvM.Unit = (string)dr["LastSInputUnit"];
                // InputRate defaults to the selling rate but is replaced from Purrate by the
                // caller.
                retPvM.InputRate = Convert.ToDouble(dr["SelRate"]);
                retPvM.MRP = Convert.ToDouble(dr["Mrp"]);
                retPvM.ItemTaxConfId = (int)dr["TaxConfId"];
                retPvM.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);
                retPvM.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                retPvM.OuterPerCase = (int)dr["OuterPerCase"];
                retPvM.NosPerOuter = (int)dr["NosPerOuter"];
                retPvM.MaintainBatch = (bool)dr["MaintainBatch"];
                retPvM.MaintainPartNo = (bool)dr["MaintainPartNo"];
                retPvM.MrpTax = (bool)dr["MrpTax"];
                retPvM.MrpInclOfTax = (bool)dr["MrpIncTax"];
                retPvM.TaxableInclusiveOfScheme = (bool)dr["TaxableInclusiveOfScheme"];
                retPvM.BaseUnitRate = Convert.ToDouble(dr["DefaultSelRate"]);
                retPvM.AllowDecimalQty = (bool)dr["AllowDecimal"];
            }
            return retPvM;
        }

        /// <summary>
        ///Fills receipt master details
        /// </summary>
        private DataStructs.SaveReciept FillReceiptMasterDet(DataRow Dr)
        {
            DataStructs.SaveReciept PDs = new DataStructs.SaveReciept();

            PDs.RecieptId = 0;
            PDs.Series = Dr["Series"].ToString().Trim();
            PDs.Vno = Convert.ToInt32(Dr["Vno"].ToString().Trim());
            PDs.FinYear = Convert.ToInt32(Dr["FinYear"].ToString().Trim());
            // RecptDate must parse in the current culture.
            PDs.RecptDate = Convert.ToDateTime(Dr["RecptDate"].ToString().Trim());

           
            PDs.LedgerId = Convert.ToInt32(Dr["LedgerId"].ToString().Trim());
            PDs.RecAmt = Convert.ToDouble(Dr["RecAmt"].ToString().Trim());
            PDs.IsCash = Convert.ToBoolean(Dr["IsCash"].ToString().Trim());
            PDs.Narration = Dr["Narration"].ToString().Trim();
            // ChqDate is parsed for every row, cash or not, so the normalised row must supply a
            // parseable value.
            PDs.ChqDate = Convert.ToDateTime(Dr["ChqDate"].ToString().Trim());
            PDs.ChqNo = Dr["ChqNo"].ToString().Trim();
            // Bank and EmployeeId must be integer text.
            PDs.Bank = Convert.ToInt32(Dr["Bank"].ToString().Trim());
            PDs.EmplId = Convert.ToInt32(Dr["EmployeeId"].ToString().Trim()); ;
            

            
            return PDs;
        }

        /// <summary>
        ///Fills journal master details
        /// </summary>
        private DataStructs.SaveJournal FillJournalMasterDet(DataRow Dr)
        {
            DataStructs.SaveJournal PDs = new DataStructs.SaveJournal();

            PDs.JournalId = 0;
            PDs.Series = Dr["Series"].ToString().Trim();
            PDs.Vno = Convert.ToInt32(Dr["Vno"].ToString().Trim());
            PDs.FinYear = Convert.ToInt32(Dr["FinYear"].ToString().Trim());
            // TrnDate here is the string grouped in GetLedgerMasterDet, parsed in the current
            // culture.
            PDs.TrnDate = Convert.ToDateTime(Dr["TrnDate"].ToString().Trim());
            PDs.Narration = Dr["Narration"].ToString().Trim();



            return PDs;
        }

        /// <summary>
        ///Fills payment master details
        /// </summary>
        private DataStructs.SavePayment FillPaymentMasterDet(DataRow Dr)
        {
            DataStructs.SavePayment PDs = new DataStructs.SavePayment();

            PDs.PaymentId = 0;
            PDs.Series = Dr["Series"].ToString().Trim();
            PDs.Vno = Convert.ToInt32(Dr["Vno"].ToString().Trim());
            PDs.FinYear = Convert.ToInt32(Dr["FinYear"].ToString().Trim());
            // Payments reuse receipt-style field names: PayDate fills RecptDate, PayAmt fills
            // RecAmt.
            PDs.RecptDate = Convert.ToDateTime(Dr["PayDate"].ToString().Trim());


            PDs.LedgerId = Convert.ToInt32(Dr["LedgerId"].ToString().Trim());
            PDs.RecAmt = Convert.ToDouble(Dr["PayAmt"].ToString().Trim());
            PDs.IsCash = Convert.ToBoolean(Dr["IsCash"].ToString().Trim());
            PDs.Narration = Dr["Narration"].ToString().Trim();
            // As with receipts, ChqDate must parse for every row.
            PDs.ChqDate = Convert.ToDateTime(Dr["ChqDate"].ToString().Trim());
            PDs.ChqNo = Dr["ChqNo"].ToString().Trim();
            PDs.Bank = Convert.ToInt32(Dr["Bank"].ToString().Trim());
            PDs.EmplId = Convert.ToInt32(Dr["EmployeeId"].ToString().Trim()); ;



            return PDs;
        }

        /// <summary>
        /// Reads one item's purchase-side record from the destination; errors are logged and an
        /// empty table is returned, which PurchItemsVM turns into an unfilled view model.
        /// </summary>
        private DataTable GetPurchItemDet(int ItemId, string DestDb = "")
        {
            DataTable Dt = new DataTable();
            try
            {
                // The connection string names the server from HorizonMainClass.SftInfo and the
                // destination as Initial Catalog; every data method here builds one the same way.
                string nCon = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + DestDb;

                // A text command naming the procedure as the first statement of the batch, which
                // SQL Server runs without EXEC; the id is concatenated as an integer, for example
                // " GetItemDET 42,0 ".
                string sqlCmdText = " GetItemDET " + ItemId.ToString() + ",0 ";

                using (SqlConnection Con = new SqlConnection(nCon))
                {
                    Con.Open();
                    SqlCommand Cmd = new SqlCommand(sqlCmdText, Con);
                    SqlDataAdapter DA = new SqlDataAdapter(Cmd);

                    // 0 removes the command timeout.
                    Cmd.CommandTimeout = 0;
                    DA.Fill(Dt);

                    Con.Close();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

            return Dt;

        }

        /// <summary>
        /// Destination lookup shared by the sales, debit note, credit note and stock journal item
        /// builders.
        /// </summary>
        private DataTable GetSalesItemDet(int ItemId, string DestDb = "")
        {
            DataTable Dt = new DataTable();
            try
            {
                string nCon = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + DestDb;

                // Fixed trailing arguments 1 and 24; for item 42 the text is " GetSalableItemDET
                // 42,1,24 ".
                string sqlCmdText = " GetSalableItemDET " + ItemId.ToString() + ",1,24 ";

                using (SqlConnection Con = new SqlConnection(nCon))
                {
                    Con.Open();
                    SqlCommand Cmd = new SqlCommand(sqlCmdText, Con);
                    SqlDataAdapter DA = new SqlDataAdapter(Cmd);

                    Cmd.CommandTimeout = 0;
                    DA.Fill(Dt);

                    Con.Close();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

            return Dt;

        }

        /// <summary>
        /// The defaults allow partial calls, but every caller here passes all five arguments.
        /// </summary>
        private DataTable GetTaxConf(int LedgerId = 0, int ItemID = 0, int TaxConfId = 1, string TransactionType = "P", string DestDb = "")
        {
            DataTable Dt = new DataTable();
            try
            {
                string nCon = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + DestDb;

                // Integers are concatenated while the type letter goes as @TransactionType; ledger
                // 7, item 42 and configuration 3 give "EXEC GetItemTaxConfiguration 7, 42, 3,
                // @TransactionType".
                string sqlCmdText = "EXEC GetItemTaxConfiguration " + LedgerId.ToString() + ", " + ItemID.ToString() + ", " + TaxConfId.ToString() + ", @TransactionType";

                using (SqlConnection Con = new SqlConnection(nCon))
                {
                    Con.Open();
                    SqlCommand Cmd = new SqlCommand(sqlCmdText, Con);
                    // A null transaction type is sent as an empty string.
                    Cmd.Parameters.AddWithValue("@TransactionType", TransactionType ?? string.Empty);
                    SqlDataAdapter DA = new SqlDataAdapter(Cmd);

                    Cmd.CommandTimeout = 0;
                    DA.Fill(Dt);

                    Con.Close();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

            // On error an empty table is returned, leaving the item with no tax rows.
            return Dt;

        }

        /// <summary>
        /// Get Receipt Masters From Source DataBase
        /// </summary>
        private DataTable GetReceiptsFromSourceDb(string SourceDb)
        {
            DataTable Dt = new DataTable();

            try
            {
                // Reads from the source database, unlike the item and tax lookups.
                string nCon = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;

                // The procedure name alone is used as a text command.
                string sqlCmdText = "ReceiptExpForMigration";



                using (SqlConnection Con = new SqlConnection(nCon))
                {
                    Con.Open();
                    SqlCommand Cmd = new SqlCommand(sqlCmdText, Con);
                    SqlDataAdapter DA = new SqlDataAdapter(Cmd);

                    Cmd.CommandTimeout = 0;
                    DA.Fill(Dt);

                    Con.Close();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

            // Empty on failure, which makes the receipt loop do nothing.
            return Dt;


        }

        /// <summary>
        /// Get Journal Masters From Source DataBase
        /// </summary>
        private DataTable GetJournalFromSourceDb(string SourceDb)
        {
            DataTable Dt = new DataTable();

            try
            {
                string nCon = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;

                // Journal rows from the source, later grouped into vouchers after
                // ConvJournalMaster.
                string sqlCmdText = "JournalExpForMigration";



                using (SqlConnection Con = new SqlConnection(nCon))
                {
                    Con.Open();
                    SqlCommand Cmd = new SqlCommand(sqlCmdText, Con);
                    SqlDataAdapter DA = new SqlDataAdapter(Cmd);

                    Cmd.CommandTimeout = 0;
                    DA.Fill(Dt);

                    Con.Close();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

            return Dt;


        }

        /// <summary>
        /// Get Credit Note Masters From Source DataBase
        /// </summary>
        private DataTable GetCreditNoteFromSourceDb(string SourceDb)
        {
            DataTable Dt = new DataTable();

            try
            {
                string nCon = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;

                // Credit note headers from the source.
                string sqlCmdText = "CreditExpForMigration";



                using (SqlConnection Con = new SqlConnection(nCon))
                {
                    Con.Open();
                    SqlCommand Cmd = new SqlCommand(sqlCmdText, Con);
                    SqlDataAdapter DA = new SqlDataAdapter(Cmd);

                    Cmd.CommandTimeout = 0;
                    DA.Fill(Dt);

                    Con.Close();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

            return Dt;


        }

        /// <summary>
        /// Get Credit Note Items Master From Source DataBase
        /// </summary>
        private DataTable GetCreditNoteItemsFromSourceDb(string SourceDb, string Series, int Vno, int Finyear)
        {
            DataTable Dt = new DataTable();

            try
            {
                string nCon = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;

                // Series is bound as @Series (null becomes an empty string), while Vno and Finyear
                // are concatenated as integers.
                string sqlCmdText = "EXEC CreditNoteItemsExpForMigration @Series," + Vno.ToString() + "," + Finyear.ToString();

                using (SqlConnection Con = new SqlConnection(nCon))
                {
                    Con.Open();
                    SqlCommand Cmd = new SqlCommand(sqlCmdText, Con);
                    Cmd.Parameters.AddWithValue("@Series", Series ?? string.Empty);
                    SqlDataAdapter DA = new SqlDataAdapter(Cmd);

                    Cmd.CommandTimeout = 0;
                    DA.Fill(Dt);

                    Con.Close();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

            return Dt;


        }

        /// <summary>
        /// Get Payment Masters From Source DataBase
        /// </summary>
        private DataTable GetPaymentsFromSourceDb(string SourceDb)
        {
            DataTable Dt = new DataTable();

            try
            {
                string nCon = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;

                // Payment headers from the source.
                string sqlCmdText = "PaymentExpForMigration";



                using (SqlConnection Con = new SqlConnection(nCon))
                {
                    Con.Open();
                    SqlCommand Cmd = new SqlCommand(sqlCmdText, Con);
                    SqlDataAdapter DA = new SqlDataAdapter(Cmd);

                    Cmd.CommandTimeout = 0;
                    DA.Fill(Dt);

                    Con.Close();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

            return Dt;
        }

        /// <summary>
        /// Get Sales Bills From Source DataBase
        /// </summary>
        private DataTable GetSalesBillsFromSourceDb(string SourceDb)
        {
            DataTable Dt = new DataTable();

            try
            {
                string nCon = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;

                // Sales headers from the source.
                string sqlCmdText = "SalesMasterForMigration";



                using (SqlConnection Con = new SqlConnection(nCon))
                {
                    Con.Open();
                    SqlCommand Cmd = new SqlCommand(sqlCmdText, Con);
                    SqlDataAdapter DA = new SqlDataAdapter(Cmd);

                    Cmd.CommandTimeout = 0;
                    DA.Fill(Dt);

                    Con.Close();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

            return Dt;


        }

        /// <summary>
        /// Reads stock journal headers from the source; these rows are not passed through any Conv…
        /// procedure.
        /// </summary>
        private DataTable GetStkJrnMasterFromSourceDb(string SourceDb)
        {
            DataTable Dt = new DataTable();

            try
            {
                string nCon = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;

                // Run as a text command with no timeout limit.
                string sqlCmdText = "StockJournalMasterExpForMigration";



                using (SqlConnection Con = new SqlConnection(nCon))
                {
                    Con.Open();
                    SqlCommand Cmd = new SqlCommand(sqlCmdText, Con);
                    SqlDataAdapter DA = new SqlDataAdapter(Cmd);

                    Cmd.CommandTimeout = 0;
                    DA.Fill(Dt);

                    Con.Close();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

            return Dt;


        }

        /// <summary>
        /// Get Sales Bill Items From Source DataBase
        /// </summary>
        private DataTable GetSalesBillsItemsFromSourceDb(string SourceDb, string Series, int Vno, int Finyear)
        {
            DataTable Dt = new DataTable();

            try
            {
                string nCon = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;

                // Series is parameterised; Vno and Finyear are concatenated, for example "EXEC
                // SalesItemDetForMigration @Series,15,2" for voucher 15 of year 2.
                string sqlCmdText = "EXEC SalesItemDetForMigration @Series," + Vno.ToString() + "," + Finyear.ToString();

                using (SqlConnection Con = new SqlConnection(nCon))
                {
                    Con.Open();
                    SqlCommand Cmd = new SqlCommand(sqlCmdText, Con);
                    Cmd.Parameters.AddWithValue("@Series", Series ?? string.Empty);
                    SqlDataAdapter DA = new SqlDataAdapter(Cmd);

                    Cmd.CommandTimeout = 0;
                    DA.Fill(Dt);

                    Con.Close();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

            return Dt;


        }

        private DataTable GetStockJournalItemsFromSourceDb(string SourceDb, string Series, int Vno, int Finyear, bool IsStkIn)
        {
            DataTable Dt = new DataTable();

            try
            {
                string nCon = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;

                // IsStkIn is sent as 1 or 0 through Convert.ToInt32(bool).
                string sqlCmdText = "EXEC StockJournalItemExpForMigration @Series," + Vno.ToString() + "," + Finyear.ToString() + "," + System.Convert.ToInt32(IsStkIn).ToString();

                using (SqlConnection Con = new SqlConnection(nCon))
                {
                    Con.Open();
                    SqlCommand Cmd = new SqlCommand(sqlCmdText, Con);
                    Cmd.Parameters.AddWithValue("@Series", Series ?? string.Empty);
                    SqlDataAdapter DA = new SqlDataAdapter(Cmd);

                    Cmd.CommandTimeout = 0;
                    DA.Fill(Dt);

                    Con.Close();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

            return Dt;


        }

        /// <summary>
        /// Get Debit Note Masters From Source DataBase
        /// </summary>
        private DataTable GetDebitNoteFromSourceDb(string SourceDb)
        {
            DataTable Dt = new DataTable();

            try
            {
                string nCon = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;

                // Debit note headers from the source.
                string sqlCmdText = "DebitNoteExpForMigration";

               
                using (SqlConnection Con = new SqlConnection(nCon))
                {
                    Con.Open();
                    SqlCommand Cmd = new SqlCommand(sqlCmdText, Con);
                    SqlDataAdapter DA = new SqlDataAdapter(Cmd);

                    Cmd.CommandTimeout = 0;
                    DA.Fill(Dt);

                    Con.Close();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

            return Dt;


        }

        /// <summary>
        /// Get Debit Note Items Master From Source DataBase
        /// </summary>
        private DataTable GetDebitNoteItemsFromSourceDb(string SourceDb, string Series, int Vno, int Finyear)
        {
            DataTable Dt = new DataTable();

            try
            {
                string nCon = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;


                // Series is parameterised; Vno and Finyear are concatenated as integers.
                string sqlCmdText = "EXEC DebitNoteItemDetExpForMigration @Series," + Vno.ToString() + "," + Finyear.ToString();

                using (SqlConnection Con = new SqlConnection(nCon))
                {
                    Con.Open();
                    SqlCommand Cmd = new SqlCommand(sqlCmdText, Con);
                    Cmd.Parameters.AddWithValue("@Series", Series ?? string.Empty);
                    SqlDataAdapter DA = new SqlDataAdapter(Cmd);
                  
                    // No CommandTimeout is set here, so the SqlCommand default of 30 seconds
                    // applies, unlike the fetchers that set 0.
                    DA.Fill(Dt);

                    Con.Close();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

            return Dt;


        }

        /// <summary>
        /// Get Purchase Bills From Source Database
        /// </summary>
        private DataTable GetPurchaseBillsFromSourceDb(string SourceDb)
        {
            DataTable Dt = new DataTable();

            try
            {
                string nCon = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;


                // Purchase headers from the source.
                string sqlCmdText = "PurchaseForMigration";



                using (SqlConnection Con = new SqlConnection(nCon))
                {
                    Con.Open();
                    // The command is created inline and keeps the 30-second default timeout.
                    SqlDataAdapter DA = new SqlDataAdapter(new SqlCommand(sqlCmdText, Con));

                    DA.Fill(Dt);

                    Con.Close();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

            return Dt;
        }

        /// <summary>
        /// Reads transaction series from the source for SaveSeriesBulkImport; the command keeps the
        /// 30-second default timeout.
        /// </summary>
        private DataTable GetSeriesDetFromSourceDb(string SourceDb)
        {
            DataTable Dt = new DataTable();

            try
            {
                string nCon = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;


                string sqlCmdText = "SeriesExpForMigration";



                using (SqlConnection Con = new SqlConnection(nCon))
                {
                    Con.Open();
                    SqlDataAdapter DA = new SqlDataAdapter(new SqlCommand(sqlCmdText, Con));

                    DA.Fill(Dt);

                    Con.Close();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

            return Dt;
        }

        /// <summary>
        /// Get Purchase Bill Items From Source Database
        /// </summary>
        private DataTable GetPurchaseBillsItemsFromSourceDb(string SourceDb, string Series, int Vno, int Finyear)
        {
            DataTable Dt = new DataTable();

            try
            {
                string nCon = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;


                // Series is parameterised, Vno and Finyear concatenated; the default 30-second
                // timeout applies.
                string sqlCmdText = "EXEC PurchaseItemDetForMigration @Series," + Vno.ToString() + "," + Finyear.ToString();

                using (SqlConnection Con = new SqlConnection(nCon))
                {
                    Con.Open();
                    SqlCommand Cmd = new SqlCommand(sqlCmdText, Con);
                    Cmd.Parameters.AddWithValue("@Series", Series ?? string.Empty);
                    SqlDataAdapter DA = new SqlDataAdapter(Cmd);

                    DA.Fill(Dt);

                    Con.Close();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

            return Dt;
        }

        /// <summary>
        /// Get Screen Account Heads
        /// </summary>
        private DataTable GetScreenAccountHeads(string ScreenName, string DestinationDb)
        {
            DataTable Dt = new DataTable();

            try
            {
                // Reads from the destination; the screen name, PURCH, SALES, DEBITNOTE or
                // CREDITNOTE here, is passed as @ScreenName.
                string nCon = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + DestinationDb;


                string sqlCmdText = "EXEC GetScreenAccountHeads @ScreenName";

                using (SqlConnection Con = new SqlConnection(nCon))
                {
                    Con.Open();
                    SqlCommand Cmd = new SqlCommand(sqlCmdText, Con);
                    Cmd.Parameters.AddWithValue("@ScreenName", ScreenName ?? string.Empty);
                    SqlDataAdapter DA = new SqlDataAdapter(Cmd);

                    // The default 30-second timeout applies.
                    DA.Fill(Dt);

                    Con.Close();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

            // On failure an empty, column-less table is returned; the totals methods then skip
            // their heads branch, but First in UpdateDiscAftTaxAmt throws because no row matches.
            return Dt;
        }

        /// <summary>
        /// Get Item Masters From Source DataBase
        /// </summary>
        private DataTable GetItemMasterFromSourceDb(string SourceDb)
        {
            DataTable Dt = new DataTable();

            try
            {
                string nCon = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;

                // Full item export from the source.
                string sqlCmdText = "ItemXportToNewFirm";



                using (SqlConnection Con = new SqlConnection(nCon))
                {
                    Con.Open();
                    // Timeout is set in the initializer; 0 removes the limit for the whole export.
                    SqlCommand Cmd = new SqlCommand(sqlCmdText, Con) { CommandTimeout = 0 };
                    SqlDataAdapter DA = new SqlDataAdapter(Cmd);


                   
                    DA.Fill(Dt);

                    Con.Close();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

            return Dt;
        }

        /// <summary>
        /// Get Ledger Master From Source DataBase
        /// </summary>
        private DataTable GetLedgerMasterFromSourceDb(string SourceDb)
        {
            DataTable Dt = new DataTable();

            try
            {
                string nCon = "Data Source=" + HorizonMainClass.SftInfo.ServerName + "; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + SourceDb;

                // Ledger export from the source, with no timeout limit.
                string sqlCmdText = "CustomerXport";



                using (SqlConnection Con = new SqlConnection(nCon))
                {
                    Con.Open();
                    SqlCommand Cmd = new SqlCommand(sqlCmdText, Con) { CommandTimeout = 0 };
                    SqlDataAdapter DA = new SqlDataAdapter(Cmd);


                    DA.Fill(Dt);

                    Con.Close();
                }

            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }

            return Dt;
        }



        /// <summary>
        /// Save Item master details
        /// </summary>
        private void SaveItemMasteDetBulkImport(DataTable ItemMasterDet, string DestinationDbName, DateTime OpnDate, int Finyear)
        {
            try
            {
                SqlCommand command = new SqlCommand();

                // Stored procedure call; the parameters are added by name, but the item table's
                // columns must line up positionally with dbo.ItemMasterDetType.
                command.CommandText = "SaveItemMasteDetBulkImport";
                command.CommandType = CommandType.StoredProcedure;


                //@FinYear
                SqlParameter paramFinYear = new SqlParameter();
                paramFinYear.ParameterName = "@FinYear";
                paramFinYear.SqlDbType = SqlDbType.Int;
                paramFinYear.Direction = ParameterDirection.Input;
                paramFinYear.Value = Finyear;
                command.Parameters.Add(paramFinYear);

                //@OpnDate
                SqlParameter paramOpnDate = new SqlParameter();
                paramOpnDate.ParameterName = "@OpnDate";
                // SqlDbType.Date sends only the date part of OpnDate.
                paramOpnDate.SqlDbType = SqlDbType.Date;
                paramOpnDate.Direction = ParameterDirection.Input;
                paramOpnDate.Value = OpnDate;
                command.Parameters.Add(paramOpnDate);

                //@ItemMasterDet dbo.ItemMasterDetType
                SqlParameter paramLedgerMasterDet = new SqlParameter();
                paramLedgerMasterDet.ParameterName = "@ItemMasterDet";
                // The whole source table goes as one table-valued parameter, so the import is one
                // procedure call inside one transaction.
                paramLedgerMasterDet.SqlDbType = SqlDbType.Structured;
                paramLedgerMasterDet.TypeName = "dbo.ItemMasterDetType";
                paramLedgerMasterDet.Direction = ParameterDirection.Input;
                paramLedgerMasterDet.Value = ItemMasterDet;
                command.Parameters.Add(paramLedgerMasterDet);

                //@UserId
                SqlParameter paramUserId = new SqlParameter();
                paramUserId.ParameterName = "@UserId";
                paramUserId.SqlDbType = SqlDbType.Int;
                paramUserId.Direction = ParameterDirection.Input;
                // Fixed audit values, user 1 and machine name DATAMIGRATION, the same as in the
                // voucher saves.
                paramUserId.Value = 1;
                command.Parameters.Add(paramUserId);

                //@MachineName
                SqlParameter paramMachineName = new SqlParameter();
                paramMachineName.ParameterName = "@MachineName";
                paramMachineName.SqlDbType = SqlDbType.VarChar;
                paramMachineName.Direction = ParameterDirection.Input;
                paramMachineName.Value = "DATAMIGRATION";
                command.Parameters.Add(paramMachineName);

                // Connection, transaction and error handling happen in SaveDataToDestinationDb,
                // which logs and rolls back instead of throwing on execution errors.
                SaveDataToDestinationDb(command, DestinationDbName);

            }
            catch (Exception ex)
            {
                // A local HUtil shadows the Util field; either serves only to log.
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Save Ledger master details
        /// </summary>
        private void SaveLedgerMasteDetBulkImport(DataTable LedgerMasterDet, string DestinationDbName, DateTime OpnDate, int Finyear)
        {
            try
            {
                SqlCommand command = new SqlCommand();

                // Same parameter set as the item import, with the ledger table as
                // dbo.LedgerMasterDetType.
                command.CommandText = "SaveLedgerMasteDetBulkImport";
                command.CommandType = CommandType.StoredProcedure;


                //@FinYear
                SqlParameter paramFinYear = new SqlParameter();
                paramFinYear.ParameterName = "@FinYear";
                paramFinYear.SqlDbType = SqlDbType.Int;
                paramFinYear.Direction = ParameterDirection.Input;
                paramFinYear.Value = Finyear;
                command.Parameters.Add(paramFinYear);

                //@OpnDate
                SqlParameter paramOpnDate = new SqlParameter();
                paramOpnDate.ParameterName = "@OpnDate";
                paramOpnDate.SqlDbType = SqlDbType.Date;
                paramOpnDate.Direction = ParameterDirection.Input;
                paramOpnDate.Value = OpnDate;
                command.Parameters.Add(paramOpnDate);

                //@LedgerMasterDet dbo.LedgerMasterDetType
                SqlParameter paramLedgerMasterDet = new SqlParameter();
                paramLedgerMasterDet.ParameterName = "@LedgerMasterDet";
                paramLedgerMasterDet.SqlDbType = SqlDbType.Structured;
                // The ledger table's columns are matched by position to dbo.LedgerMasterDetType.
                paramLedgerMasterDet.TypeName = "dbo.LedgerMasterDetType";
                paramLedgerMasterDet.Direction = ParameterDirection.Input;
                paramLedgerMasterDet.Value = LedgerMasterDet;
                command.Parameters.Add(paramLedgerMasterDet);

                //@UserId
                SqlParameter paramUserId = new SqlParameter();
                paramUserId.ParameterName = "@UserId";
                paramUserId.SqlDbType = SqlDbType.Int;
                paramUserId.Direction = ParameterDirection.Input;
                paramUserId.Value = 1;
                command.Parameters.Add(paramUserId);

                //@MachineName
                SqlParameter paramMachineName = new SqlParameter();
                paramMachineName.ParameterName = "@MachineName";
                paramMachineName.SqlDbType = SqlDbType.VarChar;
                paramMachineName.Direction = ParameterDirection.Input;
                paramMachineName.Value = "DATAMIGRATION";
                command.Parameters.Add(paramMachineName);

                // A connection failure here is caught by this method's own catch.
                SaveDataToDestinationDb(command, DestinationDbName);

            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }


        /// <summary>
        /// Save transaction series details
        /// </summary>
        private void SaveSeriesBulkImport(DataTable SeriesMasterDet, string DestinationDbName)
        {
            try
            {
                SqlCommand command = new SqlCommand();

                // ConvTransactionSeries receives the source series as dbo.SeriesMigrateType, its
                // only parameter.
                command.CommandText = "ConvTransactionSeries";
                command.CommandType = CommandType.StoredProcedure;


                //@SeriesToConvert dbo.SeriesMigrateType
                SqlParameter paramLedgerMasterDet = new SqlParameter();
                paramLedgerMasterDet.ParameterName = "@SeriesToConvert";
                paramLedgerMasterDet.SqlDbType = SqlDbType.Structured;
                paramLedgerMasterDet.TypeName = "dbo.SeriesMigrateType";
                paramLedgerMasterDet.Direction = ParameterDirection.Input;
                paramLedgerMasterDet.Value = SeriesMasterDet;
                command.Parameters.Add(paramLedgerMasterDet);

                // Execution errors are logged and rolled back inside SaveDataToDestinationDb.
                SaveDataToDestinationDb(command, DestinationDbName);

            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Calls save method for the given Purchase structure with its item, item tax and account head tables
        /// </summary>
        /// <param name="PrchSrct">Purchase datastructure</param>
        /// <param name="ItemTaxDet">Purchase Item tax details</param>
        /// <param name="PurchAccDet">Purchase account head details</param>
        public int SavePurchase(DataStructs.SavePurchase PrchSrct, DataTable ItemDet, DataTable ItemTaxDet,
            DataTable PurchAccDet, string DestinationDbName)
        {
            // UserId and MachineName are set before GetStructToSqlCommand, so they go out with the
            // struct's parameters.
            PrchSrct.UserId = 1;
            PrchSrct.MachineName = "DATAMIGRATION";
            int retValue = 0;
            try
            {

                SqlCommand command = new SqlCommand();

                command.CommandText = "SavePurchase";
                command.CommandType = CommandType.StoredProcedure;

                // Adds one parameter per public instance field of the struct; the procedure must
                // declare a matching @name for each.
                GetStructToSqlCommand(PrchSrct, command);

                SqlParameter param = new SqlParameter();
                param.ParameterName = "@ItemDet";
                param.SqlDbType = SqlDbType.Structured;
                // Three table-valued parameters follow; each DataTable's columns are sent in
                // position order to the named table type.
                param.TypeName = "dbo.tPurchaseItemDetailType";
                param.Direction = ParameterDirection.Input;
                param.Value = ItemDet;
                command.Parameters.Add(param);

                SqlParameter param2 = new SqlParameter();
                param2.ParameterName = "@ItemTaxDet";
                param2.SqlDbType = SqlDbType.Structured;
                param2.TypeName = "dbo.tPurchaseItemTaxDetailType";
                param2.Direction = ParameterDirection.Input;
                param2.Value = ItemTaxDet;
                command.Parameters.Add(param2);

                //Tax ledger details
                SqlParameter param3 = new SqlParameter();
                param3.ParameterName = "@AccountDet";
                param3.SqlDbType = SqlDbType.Structured;
                param3.TypeName = "dbo.tPurchaseAccountDetailType";
                param3.Direction = ParameterDirection.Input;
                param3.Value = PurchAccDet;
                command.Parameters.Add(param3);

                // Execution errors are logged and rolled back inside SaveDataToDestinationDb and
                // do not reach the catch below.
                SaveDataToDestinationDb(command, DestinationDbName);

                return retValue;
            }
            catch (Exception ex)
            {
                // Logs with the method name plus " : Error Msg" and returns 0 instead of
                // rethrowing, so the purchase loop continues.
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
                return 0;
            }
        }

        /// <summary>
        /// Calls save method for the given sales structure with its item, item tax and account head tables
        /// </summary>
        /// <param name="SalesSrct">Sales datastructure</param>
        /// <param name="ItemTaxDet">Sales Item tax details</param>
        /// <param name="PurchAccDet">Sales account head details</param>
        public int SaveSales(DataStructs.SaveSales SalesSrct, DataTable ItemDet, DataTable ItemTaxDet,
            DataTable PurchAccDet, string DestinationDbName)
        {
            // Audit fields are set before the struct is reflected into parameters.
            SalesSrct.UserId = 1;
            SalesSrct.MachineName = "DATAMIGRATION";
            int retValue = 0;
            try
            {

                SqlCommand command = new SqlCommand();

                command.CommandText = "SaveSales";
                command.CommandType = CommandType.StoredProcedure;

                // Each public field of the sales struct becomes a parameter named "@" plus the
                // field name.
                GetStructToSqlCommand(SalesSrct, command);

                SqlParameter param = new SqlParameter();
                param.ParameterName = "@ItemDet";
                param.SqlDbType = SqlDbType.Structured;
                // Column positions must match dbo.tSalesItemDetailType, as produced by
                // GetSalesItemDet(SalesItemsCollection).
                param.TypeName = "dbo.tSalesItemDetailType";
                param.Direction = ParameterDirection.Input;
                param.Value = ItemDet;
                command.Parameters.Add(param);

                SqlParameter param2 = new SqlParameter();
                param2.ParameterName = "@ItemTaxDet";
                param2.SqlDbType = SqlDbType.Structured;
                param2.TypeName = "dbo.tSalesItemTaxDetailType";
                param2.Direction = ParameterDirection.Input;
                param2.Value = ItemTaxDet;
                command.Parameters.Add(param2);

                //Tax ledger details
                SqlParameter param3 = new SqlParameter();
                param3.ParameterName = "@AccountDet";
                param3.SqlDbType = SqlDbType.Structured;
                param3.TypeName = "dbo.tSalesAccountDetailType";
                param3.Direction = ParameterDirection.Input;
                param3.Value = PurchAccDet;
                command.Parameters.Add(param3);

                // Execution errors are handled inside, so only connection problems reach the
                // catch.
                SaveDataToDestinationDb(command, DestinationDbName);

                return retValue;
            }
            catch (Exception ex)
            {
                // Returns 0 after logging, so the sales loop continues.
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
                return 0;
            }
        }

        /// <summary>
        /// Calls save method for the given stock journal structure and item table
        /// </summary>
        /// <param name="DNoteSrct">Stock journal datastructure</param>
        /// <param name="ItemDet">Stock journal item details</param>
        public void SaveStkJournal(DataStructs.SaveStockJournal DNoteSrct, DataTable ItemDet, string DestinationDbName)
        {
            // The fixed user 1 and machine name DATAMIGRATION are set before the struct is
            // reflected.
            DNoteSrct.UserId = 1;
            DNoteSrct.MachineName = "DATAMIGRATION";
            try
            {

                SqlCommand command = new SqlCommand();

                command.CommandText = "SaveStkJournal";
                command.CommandType = CommandType.StoredProcedure;

                // The stock journal struct's public fields become parameters, including the fixed
                // godowns and SaveMode.
                GetStructToSqlCommand(DNoteSrct, command);

                SqlParameter param = new SqlParameter();
                param.ParameterName = "@ItemDet";
                param.SqlDbType = SqlDbType.Structured;
                // Only an item table is sent; stock journals have no tax or account tables.
                param.TypeName = "dbo.tStkJournalItemDetailType";
                param.Direction = ParameterDirection.Input;
                param.Value = ItemDet;
                command.Parameters.Add(param);                

                SaveDataToDestinationDb(command, DestinationDbName);

                
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
                // Rethrows after logging, unlike SavePurchase and SaveSales;
                // MigrateStockJournalVouchers has no catch, so the exception leaves the migration.
                throw;
            }
        }

        /// <summary>
        /// Calls save method for the given Credit Note structure with its item, item tax and account head tables
        /// </summary>
        /// <param name="CNoteSrct">Credit Note datastructure</param>
        /// <param name="ItemTaxDet">Credit Note Item tax details</param>
        /// <param name="PurchAccDet">Credit Note account head details</param>
        public int SaveCreditNote(DataStructs.SaveCreditNote CNoteSrct, DataTable ItemDet, DataTable ItemTaxDet, DataTable PurchAccDet, string DestinationDbName)
        {
            CNoteSrct.UserId = 1;
            CNoteSrct.MachineName = "DATAMIGRATION";
            int retValue = 0;
            try
            {

                SqlCommand command = new SqlCommand();

                command.CommandText = "SaveCreditNote";
                command.CommandType = CommandType.StoredProcedure;

                // Every public field of the credit note struct, including the totals computed
                // through ref, becomes a parameter.
                GetStructToSqlCommand(CNoteSrct, command);

                SqlParameter param = new SqlParameter();
                param.ParameterName = "@ItemDet";
                param.SqlDbType = SqlDbType.Structured;
                param.TypeName = "dbo.tCreditNoteItemDetailType";
                param.Direction = ParameterDirection.Input;
                param.Value = ItemDet;
                command.Parameters.Add(param);

                SqlParameter param2 = new SqlParameter();
                param2.ParameterName = "@ItemTaxDet";
                param2.SqlDbType = SqlDbType.Structured;
                param2.TypeName = "dbo.tCreditNoteItemTaxDetailType";
                param2.Direction = ParameterDirection.Input;
                param2.Value = ItemTaxDet;
                command.Parameters.Add(param2);

                //Tax ledger details
                SqlParameter param3 = new SqlParameter();
                param3.ParameterName = "@AccountDet";
                param3.SqlDbType = SqlDbType.Structured;
                param3.TypeName = "dbo.tCreditNoteAccountDetailType";
                param3.Direction = ParameterDirection.Input;
                param3.Value = PurchAccDet;
                command.Parameters.Add(param3);

                // Execution errors are logged and rolled back inside and do not reach the catch.
                SaveDataToDestinationDb(command, DestinationDbName);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
                // Rethrows, so an escaping exception stops the credit note loop.
                throw;
            }
            return retValue;
        }

        /// <summary>
        /// Calls save method for the given Debit Note structure with its item, item tax and account head tables
        /// </summary>
        /// <param name="DNoteSrct">Debit Note datastructure</param>
        /// <param name="ItemTaxDet">Debit Note Item tax details</param>
        /// <param name="PurchAccDet">Debit Note account head details</param>
        public int SaveDebitNote(DataStructs.SaveDebitNote DNoteSrct, DataTable ItemDet, DataTable ItemTaxDet, DataTable PurchAccDet, string DestinationDbName)
        {
            DNoteSrct.UserId = 1;
            DNoteSrct.MachineName = "DATAMIGRATION";
            int retValue = 0;
            try
            {

                SqlCommand command = new SqlCommand();

                command.CommandText = "SaveDebitNote";
                command.CommandType = CommandType.StoredProcedure;

                // Debit note header fields, including the computed totals, become parameters by
                // reflection.
                GetStructToSqlCommand(DNoteSrct, command);

                SqlParameter param = new SqlParameter();
                param.ParameterName = "@ItemDet";
                param.SqlDbType = SqlDbType.Structured;
                param.TypeName = "dbo.tDebitNoteItemDetailType";
                param.Direction = ParameterDirection.Input;
                param.Value = ItemDet;
                command.Parameters.Add(param);

                SqlParameter param2 = new SqlParameter();
                param2.ParameterName = "@ItemTaxDet";
                param2.SqlDbType = SqlDbType.Structured;
                param2.TypeName = "dbo.tDebitNoteItemTaxDetailType";
                param2.Direction = ParameterDirection.Input;
                param2.Value = ItemTaxDet;
                command.Parameters.Add(param2);

                //Tax ledger details
                SqlParameter param3 = new SqlParameter();
                param3.ParameterName = "@AccountDet";
                param3.SqlDbType = SqlDbType.Structured;
                param3.TypeName = "dbo.tDebitNoteAccountDetailType";
                param3.Direction = ParameterDirection.Input;
                param3.Value = PurchAccDet;
                command.Parameters.Add(param3);

                SaveDataToDestinationDb(command, DestinationDbName);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
                // Rethrows, so an escaping exception stops the debit note loop.
                throw;
            }
            return retValue;
        }

        /// <summary>
        /// Receipts have no item tables: the header struct alone becomes the parameters of the
        /// SaveReciept procedure.
        /// </summary>
        public int SaveReciept(DataStructs.SaveReciept SaveRcpt, string DestinationDbName)
        {
            SaveRcpt.UserId = 1;
            SaveRcpt.MachineName = "DATAMIGRATION";
            int retValue = 0;
            try
            {

                SqlCommand command = new SqlCommand();

                command.CommandText = "SaveReciept";
                command.CommandType = CommandType.StoredProcedure;

                // Adds a parameter for every public field of the receipt struct.
                GetStructToSqlCommand(SaveRcpt, command);

              

                SaveDataToDestinationDb(command, DestinationDbName);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
                // Rethrows, ending the receipt loop.
                throw;
            }
            return retValue;
        }

        /// <summary>
        /// Same shape as SaveReciept, with the SavePayment procedure.
        /// </summary>
        public int SavePayment(DataStructs.SavePayment SavePayment, string DestinationDbName)
        {
            SavePayment.UserId = 1;
            SavePayment.MachineName = "DATAMIGRATION";
            int retValue = 0;
            try
            {

                SqlCommand command = new SqlCommand();

                command.CommandText = "SavePayment";
                command.CommandType = CommandType.StoredProcedure;

                GetStructToSqlCommand(SavePayment, command);



                SaveDataToDestinationDb(command, DestinationDbName);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
                // Rethrows, ending the payment loop.
                throw;
            }
            return retValue;
        }

        /// <summary>
        /// Saves a journal header and its ledger lines in one procedure call.
        /// </summary>
        public int SaveJournal(DataStructs.SaveJournal JournalSrct, DataTable LedgerDet, string DestinationDbName)
        {
            JournalSrct.UserId = 1;
            JournalSrct.MachineName = "DATAMIGRATION";
            int retValue = 0;
            try
            {

                SqlCommand command = new SqlCommand();

                command.CommandText = "SaveJournal";
                command.CommandType = CommandType.StoredProcedure;

                GetStructToSqlCommand(JournalSrct, command);

                SqlParameter param3 = new SqlParameter();
                param3.ParameterName = "@AccountDet";
                param3.SqlDbType = SqlDbType.Structured;
                // Journal lines go as @AccountDet of type dbo.tJournalVoucherDetType, matched
                // positionally to GetLedgerDet's columns Slno, LedgerId, DebitAmount,
                // CreditAmount, UpdateRef and UpdateTaxRpt.
                param3.TypeName = "dbo.tJournalVoucherDetType";
                param3.Direction = ParameterDirection.Input;
                param3.Value = LedgerDet;
                command.Parameters.Add(param3);

                SaveDataToDestinationDb(command, DestinationDbName);
            }
            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name + " : Error Msg", true);
                // Rethrows, ending the journal loop.
                throw;
            }
            return retValue;
        }

        /// <summary>
        /// Get Normalised Purchase Master Details
        /// </summary>
        /// <param name="PurchaseMasterDet"> The Purchase master datable </param>
        /// <param name="DestinationDbName"> The name of destination database </param>
        /// <returns> Normalised Purchase Master Details </returns>
        private DataTable GetNormalisedPurchaseMaster(DataTable PurchaseMasterDet, string DestinationDbName)
        {
            DataTable NormalisedPurchaseMaster = new DataTable();

            try
            {
                SqlCommand command = new SqlCommand();

                // ConvPurchaseMaster runs in the destination with the source rows as
                // dbo.PurchMasterMigrateType; its result must carry Series, Vno, FinYear,
                // BillDate, InvDate, SupInvNo, LedgerId, GodownId, Narration and DiscAftTax for
                // the voucher loop.
                command.CommandText = "ConvPurchaseMaster";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter param3 = new SqlParameter();
                param3.ParameterName = "@PurchaseMasterToConvert";
                param3.SqlDbType = SqlDbType.Structured;
                param3.TypeName = "dbo.PurchMasterMigrateType";
                param3.Direction = ParameterDirection.Input;
                param3.Value = PurchaseMasterDet;
                command.Parameters.Add(param3);

                // Read through GetDataWithCmd, which wraps the fill in its own transaction and
                // logs execution errors instead of throwing, returning whatever rows were filled.
                NormalisedPurchaseMaster = GetDataWithCmd(command, DestinationDbName);
            }

            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }



            return NormalisedPurchaseMaster;

        }

        /// <summary>
        /// Get Normalised Purchase Item Details
        /// </summary>
        /// <param name="PurchaseItemDet"> The Purchase Item Det details  </param>
        /// <param name="DestinationDbName"> The name of destination database </param>
        /// <returns> Normalised Purchase Item Details </returns>
        private DataTable GetNormalisedPurchaseItemDet(DataTable PurchaseItemDet, string DestinationDbName)
        {
            DataTable retDt = new DataTable();

            try
            {
                SqlCommand command = new SqlCommand();

                // The result must carry ItemId, Quantity, FreeQty, Mrp, Rate, DiscountAmount,
                // SchemeAmount and SelRate for GetPurchaseItemsCollection.
                command.CommandText = "ConvPurchaseItemDet";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter param3 = new SqlParameter();
                param3.ParameterName = "@PurchaseItemsToConvert";
                param3.SqlDbType = SqlDbType.Structured;
                param3.TypeName = "dbo.PurchItemDetMasterMigrateType";
                param3.Direction = ParameterDirection.Input;
                param3.Value = PurchaseItemDet;
                command.Parameters.Add(param3);

                retDt = GetDataWithCmd(command, DestinationDbName);
            }

            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }



            return retDt;

        }

        /// <summary>
        /// Get Normalised Debit Note Master Details
        /// </summary>
        /// <param name="PurchaseMasterDet"> The Debit Note master datable </param>
        /// <param name="DestinationDbName"> The name of destination database </param>
        /// <returns> Normalised Debit Note Master Details </returns>
        private DataTable GetNormalisedDebitNoteMaster(DataTable PurchaseMasterDet, string DestinationDbName)
        {
            DataTable NormalisedPurchaseMaster = new DataTable();

            try
            {
                SqlCommand command = new SqlCommand();

                // The result must carry Series, Vno, FinYear, TrnDate, LedgerId, GodownId and
                // Narration for the debit note loop.
                command.CommandText = "ConvDebitNoteMaster";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter param3 = new SqlParameter();
                param3.ParameterName = "@DebitNoteMasterToConvert";
                param3.SqlDbType = SqlDbType.Structured;
                param3.TypeName = "dbo.DebitNoteMasterMigrateType";
                param3.Direction = ParameterDirection.Input;
                param3.Value = PurchaseMasterDet;
                command.Parameters.Add(param3);

                NormalisedPurchaseMaster = GetDataWithCmd(command, DestinationDbName);
            }

            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }



            return NormalisedPurchaseMaster;

        }

        /// <summary>
        /// Get Normalised Debit Note Item Details
        /// </summary>
        /// <param name="PurchaseItemDet"> The Debit Note Item Det details  </param>
        /// <param name="DestinationDbName"> The name of destination database </param>
        /// <returns> Normalised Debit Note Item Details </returns>
        private DataTable GetNormalisedDebitNoteItemDet(DataTable PurchaseItemDet, string DestinationDbName)
        {
            DataTable retDt = new DataTable();

            try
            {
                SqlCommand command = new SqlCommand();

                // The result must carry ItemId, Quantity, Mrp, ItemRate, AgnstBillDate,
                // AgnstBillNo and IsDamaged.
                command.CommandText = "ConvDebitNoteItemDet";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter param3 = new SqlParameter();
                param3.ParameterName = "@DebitNoteItemsToConvert";
                param3.SqlDbType = SqlDbType.Structured;
                param3.TypeName = "dbo.DebitNoteItemMigrateType";
                param3.Direction = ParameterDirection.Input;
                param3.Value = PurchaseItemDet;
                command.Parameters.Add(param3);

                retDt = GetDataWithCmd(command, DestinationDbName);
            }

            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }



            return retDt;

        }


        /// <summary>
        /// Get Normalised Sales Master Details
        /// </summary>
        /// <param name="PurchaseMasterDet"> The Sales master datable </param>
        /// <param name="DestinationDbName"> The name of destination database </param>
        /// <returns> Normalised Sales Master Details </returns>
        private DataTable GetNormalisedSalesMaster(DataTable PurchaseMasterDet, string DestinationDbName)
        {
            DataTable NormalisedPurchaseMaster = new DataTable();

            try
            {
                SqlCommand command = new SqlCommand();

                // The result must carry Series, Vno, FinYear, BillDate, LedgerId, GodownId,
                // Narration, IsCash and DiscAftTax.
                command.CommandText = "ConvSalesMaster";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter param3 = new SqlParameter();
                param3.ParameterName = "@SalesMasterToConvert";
                param3.SqlDbType = SqlDbType.Structured;
                param3.TypeName = "dbo.SalesMasterMigrateType";
                param3.Direction = ParameterDirection.Input;
                param3.Value = PurchaseMasterDet;
                command.Parameters.Add(param3);

                NormalisedPurchaseMaster = GetDataWithCmd(command, DestinationDbName);
            }

            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }



            return NormalisedPurchaseMaster;

        }

        /// <summary>
        /// Get Normalised Sales Item Details
        /// </summary>
        /// <param name="PurchaseItemDet"> The Sales Item Det details  </param>
        /// <param name="DestinationDbName"> The name of destination database </param>
        /// <returns> Normalised Sales Item Details </returns>
        private DataTable GetNormalisedSalesItemDet(DataTable PurchaseItemDet, string DestinationDbName)
        {
            DataTable retDt = new DataTable();

            try
            {
                SqlCommand command = new SqlCommand();

                // The result must carry ItemId, Quantity, FreeQty, Mrp, Rate, DiscountAmount,
                // SchemeAmount and RplQty.
                command.CommandText = "ConvSalesItemDet";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter param3 = new SqlParameter();
                param3.ParameterName = "@SalesItemsToConvert";
                param3.SqlDbType = SqlDbType.Structured;
                param3.TypeName = "dbo.SalesItemDetMasterMigrateType";
                param3.Direction = ParameterDirection.Input;
                param3.Value = PurchaseItemDet;
                command.Parameters.Add(param3);

                retDt = GetDataWithCmd(command, DestinationDbName);
            }

            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }



            return retDt;

        }

        /// <summary>
        /// Get Normalised stock journal Item Details
        /// </summary>
        /// <param name="PurchaseItemDet"> The stock journal Item Det details  </param>
        /// <param name="DestinationDbName"> The name of destination database </param>
        /// <returns> Normalised stock journal Item Details </returns>
        private DataTable GetNormalisedStockJournalItemDet(DataTable PurchaseItemDet, string DestinationDbName)
        {
            DataTable retDt = new DataTable();

            try
            {
                SqlCommand command = new SqlCommand();

                // The result must carry ItemId, Quantity, Mrp, Purrate, SelRate, IsSubtract and
                // IsDamaged.
                command.CommandText = "ConvStockJournalItemDet";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter param3 = new SqlParameter();
                param3.ParameterName = "@StkJournalItemsToConvert";
                param3.SqlDbType = SqlDbType.Structured;
                param3.TypeName = "dbo.StkJournalMigrateType";
                param3.Direction = ParameterDirection.Input;
                param3.Value = PurchaseItemDet;
                command.Parameters.Add(param3);

                retDt = GetDataWithCmd(command, DestinationDbName);
            }

            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }



            return retDt;

        }

        /// <summary>
        /// Get Normalised Credit Note Master Details
        /// </summary>
        /// <param name="PurchaseMasterDet"> The Credit Note master datable </param>
        /// <param name="DestinationDbName"> The name of destination database </param>
        /// <returns> Normalised Credit Note Master Details </returns>
        private DataTable GetNormalisedCreditNoteMaster(DataTable PurchaseMasterDet, string DestinationDbName)
        {
            DataTable NormalisedPurchaseMaster = new DataTable();

            try
            {
                SqlCommand command = new SqlCommand();

                // The result must carry the debit note header columns plus SalesManId and
                // DelManId.
                command.CommandText = "ConvCreditNoteMaster";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter param3 = new SqlParameter();
                param3.ParameterName = "@CreditNoteMasterToConvert";
                param3.SqlDbType = SqlDbType.Structured;
                param3.TypeName = "dbo.CreditNoteMasterMigrateType";
                param3.Direction = ParameterDirection.Input;
                param3.Value = PurchaseMasterDet;
                command.Parameters.Add(param3);

                NormalisedPurchaseMaster = GetDataWithCmd(command, DestinationDbName);
            }

            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }



            return NormalisedPurchaseMaster;

        }

        /// <summary>
        ///Get Normalised CreditNote Item Details
        /// </summary>
        /// <param name="PurchaseItemDet"> The CreditNote Item Det details  </param>
        /// <param name="DestinationDbName"> The name of destination database </param>
        /// <returns> Normalised CreditNote Item Details </returns>
        private DataTable GetNormalisedCreditNoteItemDet(DataTable PurchaseItemDet, string DestinationDbName)
        {
            DataTable retDt = new DataTable();

            try
            {
                SqlCommand command = new SqlCommand();

                // The result must carry ItemId, Quantity, Mrp, ItemRate, AgnstBillDate,
                // AgnstBillSeries, an integer AgnstBillNo, VatAmt and IsDamaged.
                command.CommandText = "ConvCreditNoteItemDet";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter param3 = new SqlParameter();
                param3.ParameterName = "@CreditNoteItemsToConvert";
                param3.SqlDbType = SqlDbType.Structured;
                param3.TypeName = "dbo.CreditNoteItemMigrateType";
                param3.Direction = ParameterDirection.Input;
                param3.Value = PurchaseItemDet;
                command.Parameters.Add(param3);

                retDt = GetDataWithCmd(command, DestinationDbName);
            }

            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }



            return retDt;

        }

        /// <summary>
        ///Get Normalised Receipt Master Details
        /// </summary>
        /// <param name="PurchaseMasterDet"> The Receipt master datable </param>
        /// <param name="DestinationDbName"> The name of destination database </param>
        /// <returns> Normalised Receipt Master Details </returns>
        private DataTable GetNormalisedReceiptMaster(DataTable PurchaseMasterDet, string DestinationDbName)
        {
            DataTable NormalisedPurchaseMaster = new DataTable();

            try
            {
                SqlCommand command = new SqlCommand();

                // The result must carry Series, Vno, FinYear, RecptDate, LedgerId, RecAmt, IsCash,
                // Narration, ChqDate, ChqNo, Bank and EmployeeId.
                command.CommandText = "ConvReceiptMaster";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter param3 = new SqlParameter();
                param3.ParameterName = "@ReceiptMasterToConvert";
                param3.SqlDbType = SqlDbType.Structured;
                param3.TypeName = "dbo.ReceiptMasterMigrateType";
                param3.Direction = ParameterDirection.Input;
                param3.Value = PurchaseMasterDet;
                command.Parameters.Add(param3);

                NormalisedPurchaseMaster = GetDataWithCmd(command, DestinationDbName);
            }

            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }



            return NormalisedPurchaseMaster;

        }

        /// <summary>
        ///Get Normalised Journal Master Details
        /// </summary>
        /// <param name="PurchaseMasterDet"> The Journal master datable </param>
        /// <param name="DestinationDbName"> The name of destination database </param>
        /// <returns> Normalised Journal Master Details </returns>
        private DataTable GetNormalisedJournalMaster(DataTable PurchaseMasterDet, string DestinationDbName)
        {
            DataTable NormalisedPurchaseMaster = new DataTable();

            try
            {
                SqlCommand command = new SqlCommand();

                // The result must carry Series, Vno and FinYear (int), Narration and TrnDate
                // (string), LedgerID (int), DebitAmount and CreditAmount (decimal), and UpdateRef
                // and UpdateTaxRpt (bit), since the journal code reads them with typed Field
                // calls.
                command.CommandText = "ConvJournalMaster";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter param3 = new SqlParameter();
                param3.ParameterName = "@JournalToConvert";
                param3.SqlDbType = SqlDbType.Structured;
                param3.TypeName = "dbo.JournalMigrateType";
                param3.Direction = ParameterDirection.Input;
                param3.Value = PurchaseMasterDet;
                command.Parameters.Add(param3);

                NormalisedPurchaseMaster = GetDataWithCmd(command, DestinationDbName);
            }

            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }



            return NormalisedPurchaseMaster;

        }

        /// <summary>
        ///Get Normalised Payment Master Details
        /// </summary>
        /// <param name="PurchaseMasterDet"> The Payment master datable </param>
        /// <param name="DestinationDbName"> The name of destination database </param>
        /// <returns> Normalised Payment Master Details </returns>
        private DataTable GetNormalisedPaymentMaster(DataTable PurchaseMasterDet, string DestinationDbName)
        {
            DataTable NormalisedPurchaseMaster = new DataTable();

            try
            {
                SqlCommand command = new SqlCommand();

                // The result must carry the receipt columns, with PayDate and PayAmt in place of
                // RecptDate and RecAmt.
                command.CommandText = "ConvPaymentMaster";
                command.CommandType = CommandType.StoredProcedure;

                SqlParameter param3 = new SqlParameter();
                param3.ParameterName = "@PaymentMasterToConvert";
                param3.SqlDbType = SqlDbType.Structured;
                param3.TypeName = "dbo.PaymentMasterMigrateType";
                param3.Direction = ParameterDirection.Input;
                param3.Value = PurchaseMasterDet;
                command.Parameters.Add(param3);

                NormalisedPurchaseMaster = GetDataWithCmd(command, DestinationDbName);
            }

            catch (Exception ex)
            {
                HUtil Util = new HUtil();
                Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }



            return NormalisedPurchaseMaster;

        }



        /// <summary>
        /// Uses a cmmand parameter to save data to the specified database
        /// </summary>
        /// <param name="command"> sql command which has the procedure of the sql statement to execute and paramter details which is required by the sp/statement for execution </param>
        /// <param name="DestinationDbName"> Name of the Database where the data is to be saved </param>
        private static void SaveDataToDestinationDb(SqlCommand command, string DestinationDbName)
        {

            // Static, so it logs through its own HUtil. Open sits outside the try, so a connection
            // failure propagates to the caller while execution failures do not.
            using (SqlConnection connection = new SqlConnection("Data Source="+HorizonMainClass.SftInfo.ServerName+"; User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + DestinationDbName))
            {
                connection.Open();
                // A transaction named "SaveData": everything the procedure does commits or rolls
                // back together.
                SqlTransaction transaction = connection.BeginTransaction("SaveData");
                command.Connection = connection;

                command.Transaction = transaction;

                try
                {
                    // No timeout limit for the save.
                    command.CommandTimeout = 0;
                    command.ExecuteNonQuery();
                    // Commit happens only after ExecuteNonQuery returns without error.
                    transaction.Commit();
                }

                catch (Exception ex)
                {
                    HUtil Util = new HUtil();
                    Util.ErrLogger(ex.Message.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                    try
                    {
                        // A failed rollback is logged separately so it does not hide the first
                        // error.
                        transaction.Rollback();
                    }
                    catch (Exception rollBkEx)
                    {
                        Util.ErrLogger(rollBkEx.Message.ToString(), "SaveData.SaveDataSqlTransaction : RollBack Error Msg", true);
                    }

                }
            }
        }

        /// <summary>
        /// Fetch Datatable from database as specified in sql command
        /// </summary>
        /// <param name="command"> sql command which has the procedure of the sql statement to execute and paramter details which is required by the sp/statement for Gettting the data </param>
        /// <param name="DestinationDbName"> Name of the Database from which the data is fetched </param>
        public DataTable GetDataWithCmd(SqlCommand command, string DestinationDbName)
        {
            // Named "RetData" and returned even on failure, possibly partly filled or empty.
            DataTable RetDt = new DataTable("RetData");

            using (SqlConnection connection = new SqlConnection("Data Source="+HorizonMainClass.SftInfo.ServerName+";" + " User Id=sa;Password=YOUR_DB_PASSWORD;Initial Catalog=" + DestinationDbName))
            {
                connection.Open();
                // The fill runs inside a transaction, so anything the Conv… procedure writes is
                // committed or rolled back with the read.
                SqlTransaction transaction = connection.BeginTransaction("FetchData");
                command.Connection = connection;

                command.Transaction = transaction;

                try
                {
                    command.CommandTimeout = 0;

                    SqlDataAdapter da = new SqlDataAdapter(command);
                    // The adapter uses the already open connection and the command's transaction.
                    da.Fill(RetDt);

                    transaction.Commit();
                }

                catch (Exception ex)
                {
                    HUtil Util = new HUtil();
                    // Logged under this type and method name; the caller receives the table as it
                    // stands.
                    Util.ErrLogger(ex.Message.ToString(), this.GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                    try
                    {
                        transaction.Rollback();
                    }
                    catch (Exception rollBkEx)
                    {
                        Util.ErrLogger(rollBkEx.Message.ToString(), "SaveData.SaveDataSqlTransaction : RollBack Error Msg", true);
                    }
                }
            }

            return RetDt;
        }


        /// <summary>
        /// Get a struct to SQL Command
        /// </summary>
        /// <param name="DataStr">Struct to Convert</param>
        /// <param name="StructToCommand">Command to which the struct fields are added as parameters</param>
        /// <returns>Returns a SQl command</returns>
        private SqlCommand GetStructToSqlCommand(object DataStr, SqlCommand StructToCommand)
        {
            // Only public instance fields are reflected, not properties or static fields, and
            // parameters follow reflection's field order. Example: an int field Vno becomes @Vno
            // as SqlDbType.Int with the field's value.
            foreach (var Fld in DataStr.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
            {
                // A null field value leaves the parameter's Value null, which ADO.NET treats as a
                // request for the procedure's default rather than SQL NULL.
                StructToCommand.Parameters.Add(getFldName(Fld), getFldType(Fld)).Value = Fld.GetValue(DataStr);
            }
            // Returns the same command it was given, now with the extra parameters.
            return StructToCommand;
        }

        /// <summary>
        /// Get Parameter Name for Sql Command
        /// </summary>
        /// <param name="Fld"> Field of structure</param>
        /// <returns>Return field name</returns>
        private string getFldName(System.Reflection.FieldInfo Fld)
        {
            string n = "";
            n = Fld.Name.ToString();
            // "@" plus the trimmed field name, for example "@LedgerId".
            n = "@" + n.Trim();
            return n;
        }

        /// <summary>
        /// Get field type convert into sql type
        /// </summary>
        /// <param name="Fld"> Field of structure</param>
        /// <returns>Return sql type</returns>
        private SqlDbType getFldType(System.Reflection.FieldInfo Fld)
        {
            // Any type not listed below, such as long, decimal or a nullable int (named
            // "System.Nullable`1[System.Int32]"), falls back to NVarChar.
            SqlDbType ReturnType = SqlDbType.NVarChar;
            string FType = "";
            // Compares against the full CLR type name as returned by ToString.
            FType = Fld.FieldType.ToString().Trim();

            //convert type
            if (FType == "System.String")
            {
                ReturnType = SqlDbType.NVarChar;
            }
            else if (FType == "System.Int32")
            {
                ReturnType = SqlDbType.Int;
            }
            else if (FType == "System.Double")
            {
                // double fields are declared as Decimal parameters.
                ReturnType = SqlDbType.Decimal;
            }
            else if (FType == "System.Boolean")
            {
                ReturnType = SqlDbType.Bit;
            }
            else if (FType == "System.DateTime")
            {
                // DateTime fields go out as SQL DateTime.
                ReturnType = SqlDbType.DateTime;
            }

            return ReturnType;
        }
    }
}
