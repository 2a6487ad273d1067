-- GalvaTia database for MariaDB (standing in for SQL Server): tables and the lookup rows the jobs need.
-- Request status numbers, shared by travel, expense, comp-off and leave requests
-- (enum *RequestStatus in src): 1 saved, 2 submitted, 3 approved, 4 rejected, 5 cancelled.
CREATE TABLE RequestStatus (StatusID INT PRIMARY KEY, StatusName VARCHAR(20) NOT NULL);
INSERT INTO RequestStatus VALUES (1,'Saved'),(2,'Submitted'),(3,'Approved'),(4,'Rejected'),(5,'Cancelled');

CREATE TABLE Currency (
  CurrencyCode VARCHAR(10) PRIMARY KEY, CurrencyDesc VARCHAR(100), ApproxPayInDays INT NOT NULL DEFAULT 0,
  RatePerKM DECIMAL(18,2) NOT NULL DEFAULT 0, RatePerKMBike DECIMAL(18,2) NOT NULL DEFAULT 0,
  LunchPerPerson DECIMAL(18,2) NOT NULL DEFAULT 0, SnacksPerPerson DECIMAL(18,2) NOT NULL DEFAULT 0,
  DinnerPerPerson DECIMAL(18,2) NOT NULL DEFAULT 0, SymbolHtmlCode VARCHAR(20),
  MinAmtForOtherRemarksReqd DECIMAL(18,2) NOT NULL DEFAULT 0,
  ModifiedBy VARCHAR(50), ModifiedOn DATETIME);

CREATE TABLE Department (DepartmentID INT AUTO_INCREMENT PRIMARY KEY, DepartmentName VARCHAR(100) NOT NULL UNIQUE);

CREATE TABLE ExpenseType (
  ExpenseTypeCode VARCHAR(20) PRIMARY KEY, ExpenseTypeDesc VARCHAR(100), ExpenseTypeCategory VARCHAR(50),
  SortOrder INT NOT NULL DEFAULT 0, ModifiedBy VARCHAR(50), ModifiedOn DATETIME);

CREATE TABLE Product (ProductID INT AUTO_INCREMENT PRIMARY KEY, ProductName VARCHAR(100) NOT NULL UNIQUE, NAVProductDimCode VARCHAR(20));

CREATE TABLE Module (ModuleID INT AUTO_INCREMENT PRIMARY KEY, ModuleName VARCHAR(100) NOT NULL UNIQUE);

CREATE TABLE SubModule (
  SubModuleID INT AUTO_INCREMENT PRIMARY KEY, SubModuleName VARCHAR(100) NOT NULL, ModuleID INT NOT NULL,
  UNIQUE (ModuleID, SubModuleName), FOREIGN KEY (ModuleID) REFERENCES Module (ModuleID));
