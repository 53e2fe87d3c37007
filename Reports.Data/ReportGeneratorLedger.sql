-- The report program's own table: how much of each purchase (LedgerType 1) and sale (LedgerType 0)
-- line the creditor mounting report has settled.
CREATE TABLE [EW$Lds_ReportGenerator_Ledger] (
	[LedgerType] int NOT NULL,
	[Document No_] nvarchar(20) NOT NULL,
	[Line No_] int NOT NULL,
	[Quantity] decimal(38, 20) NOT NULL,
	[Settled Quantity] decimal(38, 20) NOT NULL,
	PRIMARY KEY ([LedgerType], [Document No_], [Line No_])
);
