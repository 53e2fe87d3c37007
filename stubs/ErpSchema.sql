-- Stand-in for the ERP database on SQL Server: its tables in SQLite, with only the columns that
-- the queries of Reports.Data name. Quantities, amounts and prices are REAL; dates are text as
-- Microsoft.Data.Sqlite writes a DateTime parameter (yyyy-MM-dd HH:mm:ss).
CREATE TABLE [EW$Debitor] (Nummer TEXT, Navn TEXT, DebitorPrisGruppe TEXT, VoresKontonr TEXT);
CREATE TABLE [EW$Vare] (Nummer TEXT, Beskrivelse TEXT, Statistikgruppe INTEGER, Varetype TEXT, AlternativtVarenr TEXT,
	Varebogføringsgruppe TEXT, Producent TEXT, DækStr TEXT, Skjules INTEGER, Spærret INTEGER);
CREATE TABLE [EW$Salgsfakturahoved] (Nummer TEXT, Kundenr TEXT, Kundenavn TEXT, Bogføringsdato TEXT, Afsendelsesdato TEXT);
CREATE TABLE [EW$Salgsfakturalinie] (Bilagsnr TEXT, LinieNr INTEGER, Type INTEGER, Nummer TEXT, Beskrivelse TEXT, Antal REAL,
	Nettobeløb REAL, TransaktionsArt TEXT, Afsendelsesdato TEXT, Kundenr TEXT, Statistikgruppe INTEGER);
CREATE TABLE [EW$Salgskreditnotahoved] (Nummer TEXT, Kundenr TEXT, Kundenavn TEXT, Bogføringsdato TEXT);
CREATE TABLE [EW$Salgskreditnotalinje] (Bilagsnr TEXT, Type INTEGER, Nummer TEXT, Antal REAL, Nettobeløb REAL, TransaktionsArt TEXT);
CREATE TABLE [EW$Købsfakturahoved] (Nummer TEXT, Bogføringsdato TEXT);
CREATE TABLE [EW$Købsfakturalinje] (Bilagsnummer TEXT, Linjenr_ INTEGER, Nummer TEXT, [Leverandørs varenr_] TEXT, Antal REAL);
CREATE TABLE [EW$Varepost] (Løbenr INTEGER, Varenr TEXT, Posttype INTEGER, Positiv INTEGER, Kildenr TEXT, Bogføringsdato TEXT, Antal REAL);
CREATE TABLE [EW$Værdipost] (Varepostnr INTEGER, Bogføringsdato TEXT, [Forventet kostpris] INTEGER, Kostværdiprenhed REAL);
CREATE TABLE [EW$Varereference] (Varenr_ TEXT, Varereferencetype INTEGER, Varereferencetypenr_ TEXT, Varereferencenr_ TEXT);
CREATE TABLE [EW$StockInfo] (ItemNo TEXT, AltItemNo TEXT, Inventory REAL);
