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

-- Members
CREATE TABLE Roles (RoleID INT PRIMARY KEY, RoleName VARCHAR(50) NOT NULL);
INSERT INTO Roles VALUES (1,'Administrator'),(2,'HR'),(3,'Project Manager'),(4,'Employee'),(5,'Customer');

CREATE TABLE Countries (CountryID INT PRIMARY KEY, CountryName VARCHAR(100) NOT NULL);
INSERT INTO Countries VALUES (1,'India'),(2,'United Arab Emirates'),(3,'United States');

CREATE TABLE States (StateID INT PRIMARY KEY, StateName VARCHAR(100) NOT NULL, CountryID INT NOT NULL);
INSERT INTO States VALUES (1,'Maharashtra',1),(2,'Gujarat',1),(3,'Karnataka',1),(4,'Tamil Nadu',1),(5,'Delhi',1),
  (6,'Dubai',2),(7,'California',3);

CREATE TABLE Address (
  AddressID INT AUTO_INCREMENT PRIMARY KEY, Address VARCHAR(500), City VARCHAR(100), PIN VARCHAR(10), StateID INT,
  CountryName VARCHAR(100), Region VARCHAR(100), LandlineNo VARCHAR(20), MobileNo1 VARCHAR(20), MobileNo2 VARCHAR(20));

CREATE TABLE Customer (
  CustomerID VARCHAR(50) PRIMARY KEY, CompanyName VARCHAR(200), GSTNumber VARCHAR(20), PANNumber VARCHAR(20),
  AddressID INT, IsActive INT NOT NULL DEFAULT 1, SendTicketAgeingEmail INT NOT NULL DEFAULT 0);

CREATE TABLE CustomerContact (
  CustomerContactID INT AUTO_INCREMENT PRIMARY KEY, CustomerID VARCHAR(50) NOT NULL, FirstName VARCHAR(100),
  MiddleName VARCHAR(100), LastName VARCHAR(100), Gender VARCHAR(10));

CREATE TABLE Employee (
  EmployeeID VARCHAR(50) PRIMARY KEY, FirstName VARCHAR(100), MiddleName VARCHAR(100), LastName VARCHAR(100),
  Gender VARCHAR(10), MaritalStatus VARCHAR(20), BirthDate DATE, AnniversaryDate DATE, Designation VARCHAR(100),
  DepartmentID INT, JoinDate DATE, ConfirmationDate DATE, LeaveDate DATE, EContactName VARCHAR(100),
  EContactNo VARCHAR(20), PersonalEmailID VARCHAR(100), PassportNo VARCHAR(20), PassportExpDate DATE,
  AadhaarNo VARCHAR(20), PANNo VARCHAR(20), IsActive INT NOT NULL DEFAULT 1, HighestEducation VARCHAR(100),
  YearOfPassing INT, MSCertName VARCHAR(100), MSCertID VARCHAR(50), MSCertYearOfPassing INT, SoftwareSkills TEXT,
  OtherSkills TEXT, PrevCompName VARCHAR(200), PrevLocation VARCHAR(100), PrevDesignation VARCHAR(100),
  PrevReportingMgr VARCHAR(100), PrevMonthsWorked INT, ResonForLeaving VARCHAR(500), BankName VARCHAR(100),
  BankAccNo VARCHAR(50), IFSCCode VARCHAR(20), BankBranch VARCHAR(100), BankCity VARCHAR(100),
  EduDocRecd INT NOT NULL DEFAULT 0, MSCertDocRecd INT NOT NULL DEFAULT 0, CommAddDocRecd INT NOT NULL DEFAULT 0,
  PermAddDocRecd INT NOT NULL DEFAULT 0, AadhaarDocRecd INT NOT NULL DEFAULT 0, PanCardRecd INT NOT NULL DEFAULT 0,
  PassportRecd INT NOT NULL DEFAULT 0, IsApprovalUser INT NOT NULL DEFAULT 0, IsProjectManager INT NOT NULL DEFAULT 0,
  IsHR INT NOT NULL DEFAULT 0, CContactName VARCHAR(100), AddressID INT, PContactName VARCHAR(100), PAddressID INT,
  MachineId VARCHAR(50), NAVEmpDimCode VARCHAR(50), NAVVendorNo VARCHAR(50),
  Photo LONGBLOB, PhotoContentType VARCHAR(50), PhotoFileName VARCHAR(255));

-- Passwords are kept as SHA-256 hashes. The administrator seeded here logs in as admin / admin.
CREATE TABLE Users (
  UserID VARCHAR(50) PRIMARY KEY, UserPwd CHAR(64) NOT NULL, RoleID INT NOT NULL, EmployeeID VARCHAR(50),
  CustomerContactID INT, IsActive INT NOT NULL DEFAULT 1, LastLoginDt DATETIME, ResetPwdUID VARCHAR(64),
  ResetPwdUIDDate DATETIME, ModifiedBy VARCHAR(50), ModifiedOn DATETIME,
  FOREIGN KEY (RoleID) REFERENCES Roles (RoleID));
INSERT INTO Users (UserID, UserPwd, RoleID) VALUES ('admin', SHA2('admin', 256), 1);

-- The one row of application settings
CREATE TABLE AppSettings (
  SettingsID INT PRIMARY KEY, AllowTicketReopenAfterDays INT NOT NULL DEFAULT 0, MinTSCommentsChars INT NOT NULL DEFAULT 0,
  PermamentClosedTicketAfterDays INT NOT NULL DEFAULT 0, WorkingHoursPerDay INT NOT NULL DEFAULT 8,
  BREPDays INT NOT NULL DEFAULT 0, AMCDays INT NOT NULL DEFAULT 0, MailAuthUser VARCHAR(100), MailAuthPass VARCHAR(100),
  MailServer VARCHAR(100), MailPort VARCHAR(10), MailEnableSSL INT NOT NULL DEFAULT 0, CompanyName VARCHAR(200),
  Address VARCHAR(500), City VARCHAR(100), Pin VARCHAR(10), StateID INT, LandlineNo VARCHAR(20), Mobile1 VARCHAR(20),
  Mobile2 VARCHAR(20), SupportEmail VARCHAR(100), Website VARCHAR(100), Allow20TicketIDs TEXT,
  CLPerMonth DECIMAL(5,2) NOT NULL DEFAULT 0, SLPerMonth DECIMAL(5,2) NOT NULL DEFAULT 0,
  AllowTimesheetForDays INT NOT NULL DEFAULT 0, AllowODForDays INT NOT NULL DEFAULT 0,
  AllowLeaveRequestForDays INT NOT NULL DEFAULT 0, PeriodLockDate DATE, MinHoursForHalfCompOff INT NOT NULL DEFAULT 0,
  MinHoursForFullCompOff INT NOT NULL DEFAULT 0, ModifiedBy VARCHAR(50), ModifiedOn DATETIME);
INSERT INTO AppSettings (SettingsID) VALUES (1);

CREATE TABLE Grade (
  GradeID INT AUTO_INCREMENT PRIMARY KEY, Grade VARCHAR(50) NOT NULL UNIQUE, Description VARCHAR(255),
  ImplementationIncPerc DECIMAL(9,4) NOT NULL DEFAULT 0, SupportIncPerc DECIMAL(9,4) NOT NULL DEFAULT 0);

CREATE TABLE EmployeeGrading (
  EmployeeID VARCHAR(50) NOT NULL, StartDate DATE NOT NULL, GradeID INT NOT NULL, EndDate DATE,
  ModifiedBy VARCHAR(50), ModifiedOn DATETIME, PRIMARY KEY (EmployeeID, StartDate));

-- Customers' projects, and the employees on each project's team with their billing ratios
CREATE TABLE Project (
  ProjectID VARCHAR(50) PRIMARY KEY, ProductID INT, ProjectName VARCHAR(200), Description VARCHAR(1000),
  CustomerID VARCHAR(50), ContactPerson VARCHAR(100), StartDate DATE, EndDate DATE, BillingType VARCHAR(20),
  IsActive INT NOT NULL DEFAULT 1, ProjectEmailsTO VARCHAR(1000), ProjectEmailsCC VARCHAR(1000),
  IsDefault INT NOT NULL DEFAULT 0, EstimatedManDays DECIMAL(10,2), ProjectValue DECIMAL(18,2), TDSPerc DECIMAL(5,2),
  AddManDays DECIMAL(10,2), AddProjectValue DECIMAL(18,2), SendEmailToReportedBy INT NOT NULL DEFAULT 0,
  TravelType INT NOT NULL DEFAULT 0, NAVProjectDimCode VARCHAR(20));

CREATE TABLE BillingHourRatio (
  ProjectID VARCHAR(50) NOT NULL, EmployeeID VARCHAR(50) NOT NULL, StartDate DATE NOT NULL,
  OnSiteRatio DECIMAL(9,2) NOT NULL DEFAULT 0, OffSiteRatio DECIMAL(9,2) NOT NULL DEFAULT 0,
  PRIMARY KEY (ProjectID, EmployeeID, StartDate));

-- AMC contracts of a customer's project and the hours bought under them (lines); BREP billing
CREATE TABLE CustomerAMC (
  CustAMCID INT AUTO_INCREMENT PRIMARY KEY, CustomerID VARCHAR(50) NOT NULL, ProjectID VARCHAR(50),
  AMCStartDate DATE, AMCEndDate DATE, WorkingHoursPerDay INT NOT NULL DEFAULT 8, IsActive INT NOT NULL DEFAULT 0,
  AMCType INT NOT NULL DEFAULT 0, ConsumedHours DECIMAL(18,2) NOT NULL DEFAULT 0,
  CarryFwdAMCHoursFlag INT NOT NULL DEFAULT 0, CarryFwdHours DECIMAL(18,2) NOT NULL DEFAULT 0,
  CreatedBy VARCHAR(50), CreatedDateTime DATETIME, ModifiedBy VARCHAR(50), ModifiedDateTime DATETIME);

CREATE TABLE CustomerAMCLines (
  CustAMCID INT NOT NULL, AMCLineDate DATE NOT NULL, PurDays DECIMAL(18,2) NOT NULL DEFAULT 0,
  PurHours DECIMAL(18,2) NOT NULL DEFAULT 0, PerDayRate DECIMAL(18,2) NOT NULL DEFAULT 0,
  Amount DECIMAL(18,2) NOT NULL DEFAULT 0, InvoiceNo VARCHAR(50), InvoiceDate DATE, PaidDate DATE,
  AMCLineRemarks VARCHAR(500), ModifiedBy VARCHAR(50), ModifiedDateTime DATETIME, PRIMARY KEY (CustAMCID, AMCLineDate));

CREATE TABLE CustomerBREP (
  CustBREPID INT AUTO_INCREMENT PRIMARY KEY, CustomerID VARCHAR(50) NOT NULL, ProductID INT, BREPDate DATE,
  BREPDueDate DATE, BREPPaidDate DATE, BREPAmount DECIMAL(18,2) NOT NULL DEFAULT 0,
  CreatedBy VARCHAR(50), CreatedDateTime DATETIME, ModifiedBy VARCHAR(50), ModifiedDateTime DATETIME);

-- HR requests. Each kind of request has an approval process whose approvers are comma lists of user IDs.
CREATE TABLE ApprovalConfiguration (
  ApprovalProcessID INT PRIMARY KEY, Type VARCHAR(20) NOT NULL, FirstApprovers VARCHAR(500), SecondApprovers VARCHAR(500),
  IsActive INT NOT NULL DEFAULT 1, ModifiedBy VARCHAR(50), ModifiedDateTime DATETIME);
INSERT INTO ApprovalConfiguration (ApprovalProcessID, Type) VALUES (1,'Travel'),(2,'Expense'),(3,'CompOff'),(4,'Leave');

CREATE TABLE TravelRequest (
  TravelRequestID INT AUTO_INCREMENT PRIMARY KEY, TRNo VARCHAR(20), TRDate DATETIME, TRStatus INT NOT NULL DEFAULT 1,
  EmpUserID VARCHAR(50) NOT NULL, ProjectID VARCHAR(50), ClientContactNumber VARCHAR(50), FromDate DATE, ToDate DATE,
  Destination VARCHAR(200), Purpose VARCHAR(1000), ProjectMgrEmpID VARCHAR(50),
  OutOfMumbaiTravelCost DECIMAL(18,2) NOT NULL DEFAULT 0, LocalConveyanceCost DECIMAL(18,2) NOT NULL DEFAULT 0,
  FoodCost DECIMAL(18,2) NOT NULL DEFAULT 0, HotelAccommoCost DECIMAL(18,2) NOT NULL DEFAULT 0,
  TotalCost DECIMAL(18,2) NOT NULL DEFAULT 0, TotalAdvance DECIMAL(18,2) NOT NULL DEFAULT 0, CurrencyCode VARCHAR(10),
  VoucherNo VARCHAR(50), VoucherDate DATE, RejectionRemarks VARCHAR(1000), ApprovedBy VARCHAR(50), ApprovedDateTime DATETIME,
  IsActive INT NOT NULL DEFAULT 1, CreatedBy VARCHAR(50), CreatedDateTime DATETIME, ModifiedBy VARCHAR(50),
  ModifiedDateTime DATETIME);

CREATE TABLE ExpenseRequest (
  ExpenseRequestID INT AUTO_INCREMENT PRIMARY KEY, ERNo VARCHAR(20), ERDate DATE, ERStatus INT NOT NULL DEFAULT 1,
  EmpUserID VARCHAR(50) NOT NULL, CurrencyCode VARCHAR(10), FromDate DATE, ToDate DATE,
  TotalExpense DECIMAL(18,2) NOT NULL DEFAULT 0, NetPayable DECIMAL(18,2) NOT NULL DEFAULT 0,
  RejectionRemarks VARCHAR(1000), ApproxPaymentDate DATE, AccountsPaymentDate DATE, DataSentToNAV INT NOT NULL DEFAULT 0,
  ApprovedBy VARCHAR(50), ApprovedDateTime DATETIME, CreatedBy VARCHAR(50), CreatedDateTime DATETIME,
  ModifiedBy VARCHAR(50), ModifiedDateTime DATETIME);

CREATE TABLE ExpenseRequestLine (
  ERDetailsID BIGINT AUTO_INCREMENT PRIMARY KEY, ExpenseRequestID INT NOT NULL, `Date` DATE, ProjectID VARCHAR(50),
  Product VARCHAR(100), ExpenseTypeCode VARCHAR(20), ExpenseDetails VARCHAR(1000), KMorPersons INT NOT NULL DEFAULT 0,
  RatePerKM DECIMAL(18,2) NOT NULL DEFAULT 0, Amount DECIMAL(18,2) NOT NULL DEFAULT 0,
  EligibleAmount DECIMAL(18,2) NOT NULL DEFAULT 0, Attachment INT NOT NULL DEFAULT 0, OtherRemarks VARCHAR(1000),
  TravelType INT NOT NULL DEFAULT 0, DataSentToNAV INT NOT NULL DEFAULT 0, ModifiedBy VARCHAR(50), ModifiedDateTime DATETIME);

-- Type A is an advance paid to the employee, any other an expense set against it.
CREATE TABLE AdvanceExpenseTransaction (
  AdvExpTransID INT AUTO_INCREMENT PRIMARY KEY, `Date` DATE, Type VARCHAR(10) NOT NULL, EmpUserID VARCHAR(50) NOT NULL,
  Amount DECIMAL(18,2) NOT NULL DEFAULT 0, CurrencyCode VARCHAR(10), Description VARCHAR(500), RefNo VARCHAR(20),
  RefDate DATE, CreatedBy VARCHAR(50), CreatedDateTime DATETIME);

CREATE TABLE CompOffRequest (
  CompOffRequestID INT AUTO_INCREMENT PRIMARY KEY, CONo VARCHAR(20), COReqDate DATETIME, COStatus INT NOT NULL DEFAULT 1,
  EmpUserID VARCHAR(50) NOT NULL, ProjectMgrEmpID VARCHAR(50), CODate DATE, HoursWorked DECIMAL(5,2) NOT NULL DEFAULT 0,
  CompOffEarned DECIMAL(4,2) NOT NULL DEFAULT 0, Remarks VARCHAR(1000), RejectionRemarks VARCHAR(1000),
  ApprovedBy VARCHAR(50), ApprovedDateTime DATETIME, IsActive INT NOT NULL DEFAULT 1, CreatedBy VARCHAR(50),
  CreatedDateTime DATETIME, ModifiedBy VARCHAR(50), ModifiedDateTime DATETIME);

-- Leave types, leave credited (positive days) and debited (negative days), and the log of generated credits
CREATE TABLE LeaveType (LeaveTypeCode VARCHAR(10) PRIMARY KEY, LeaveTypeDesc VARCHAR(100) NOT NULL);
INSERT INTO LeaveType VALUES ('CL','Casual leave'),('SL','Sick leave'),('COFF','Compensatory off'),('LOP','Loss of pay');

CREATE TABLE LeaveTransaction (
  LeaveTransID INT AUTO_INCREMENT PRIMARY KEY, `Date` DATE NOT NULL, LeaveTypeCode VARCHAR(10) NOT NULL,
  EmpUserID VARCHAR(50) NOT NULL, Days DECIMAL(6,2) NOT NULL, Description VARCHAR(500), RefNo VARCHAR(20), RefDate DATE,
  AdjustInSalary INT NOT NULL DEFAULT 0, CreatedBy VARCHAR(50), CreatedDateTime DATETIME);

CREATE TABLE LeaveGeneration (
  LeaveGenID INT AUTO_INCREMENT PRIMARY KEY, EmpUserID VARCHAR(50) NOT NULL, LeaveTypeCode VARCHAR(10) NOT NULL,
  FromDate DATE NOT NULL, ToDate DATE NOT NULL, LeaveTransID INT, Description VARCHAR(500), GeneratedBy VARCHAR(50),
  GeneratedDateTime DATETIME);

CREATE TABLE LeaveRequest (
  LeaveRequestID INT AUTO_INCREMENT PRIMARY KEY, LRNo VARCHAR(20), LRDate DATE, LRStatus INT NOT NULL DEFAULT 1,
  EmpUserID VARCHAR(50) NOT NULL, ProjectMgrUserID VARCHAR(50), FromDate DATE, ToDate DATE, Purpose VARCHAR(1000),
  NoOfDaysLeave DECIMAL(5,1) NOT NULL DEFAULT 0, RejectionRemarks VARCHAR(1000), ApprovedBy VARCHAR(50),
  ApprovedDateTime DATETIME, CreatedBy VARCHAR(50), CreatedDateTime DATETIME, ModifiedBy VARCHAR(50), ModifiedDateTime DATETIME);

-- A line is either one leave type over a period (FromDate..ToDate, NoOfDays, LeaveTypeCode) or one day split over
-- the types (LineDate, CL, SL, COFF, LOP).
CREATE TABLE LeaveRequestLine (
  LRDetailsID BIGINT AUTO_INCREMENT PRIMARY KEY, LeaveRequestID INT NOT NULL, FromDate DATE, ToDate DATE,
  NoOfDays DECIMAL(5,1), LeaveTypeCode VARCHAR(10), PurposeOfLeave VARCHAR(1000), LineDate DATE,
  CL DECIMAL(4,1) NOT NULL DEFAULT 0, SL DECIMAL(4,1) NOT NULL DEFAULT 0, COFF DECIMAL(4,1) NOT NULL DEFAULT 0,
  LOP DECIMAL(4,1) NOT NULL DEFAULT 0, LineNoOfDays DECIMAL(4,1), HalfOrFullDay DECIMAL(3,1), ModifiedBy VARCHAR(50),
  ModifiedDateTime DATETIME);

-- Tickets. Status 1 (New) is the status of a new ticket; TicketStatusFlow lists the moves a ticket may make.
CREATE TABLE TicketStatus (TicketStatusID INT PRIMARY KEY, TicketStatusName VARCHAR(50) NOT NULL);
INSERT INTO TicketStatus VALUES (1,'New'),(2,'Open'),(3,'Resolved'),(4,'Closed'),(5,'Reopened');
CREATE TABLE TicketStatusFlow (FromStatusID INT NOT NULL, ToStatusID INT NOT NULL, PRIMARY KEY (FromStatusID, ToStatusID));
INSERT INTO TicketStatusFlow VALUES (1,2),(1,3),(1,4),(2,3),(2,4),(3,4),(3,5),(4,5),(5,2),(5,3),(5,4);
CREATE TABLE TicketTypes (TicketTypeID INT PRIMARY KEY, TicketType VARCHAR(100) NOT NULL);
INSERT INTO TicketTypes VALUES (1,'Bug'),(2,'Change request'),(3,'Support'),(4,'New requirement');
CREATE TABLE Priorities (PriorityID INT PRIMARY KEY, Priority VARCHAR(50) NOT NULL);
INSERT INTO Priorities VALUES (1,'Critical'),(2,'High'),(3,'Medium'),(4,'Low');

CREATE TABLE Tickets (
  TicketID BIGINT AUTO_INCREMENT PRIMARY KEY, TicketDate DATETIME, CustomerID VARCHAR(50), ProjectID VARCHAR(50),
  TicketTypeID INT, TicketSubType VARCHAR(100), PriorityID INT, ModuleID INT, SubModuleID INT, ProductID INT,
  ShortTitle VARCHAR(500), Description LONGTEXT, ReportedBy VARCHAR(100), ApprovedBy VARCHAR(100), NoOfRelease INT,
  IsBillable INT, BillingType VARCHAR(50), BillingSubType VARCHAR(50), EstimatedHours DECIMAL(10,2),
  FixedHours DECIMAL(10,2), BillableHours DECIMAL(10,2), ClientApprovedHours DECIMAL(10,2),
  TicketStatusID INT NOT NULL DEFAULT 1, IsClosedForTS INT, TicketAssignDateTime DATETIME, TicketResolvedDateTime DATETIME,
  TicketClosedDateTime DATETIME, CreatedBy VARCHAR(50), CreatedDateTime DATETIME, ModifiedBy VARCHAR(50),
  ModifiedDateTime DATETIME);

CREATE TABLE TicketAssignments (
  TicketAssignmentID BIGINT AUTO_INCREMENT PRIMARY KEY, TicketID BIGINT NOT NULL, AssignedToUserID VARCHAR(50) NOT NULL,
  AssignedHours DECIMAL(10,2) NOT NULL DEFAULT 0, AdditionalHours DECIMAL(10,2) NOT NULL DEFAULT 0,
  ReasonForAdditionalHours TEXT, AssignedBy VARCHAR(50), AssignedDateTime DATETIME, UNIQUE (TicketID, AssignedToUserID));

CREATE TABLE TicketUpdates (
  TicketUpdateID BIGINT AUTO_INCREMENT PRIMARY KEY, TicketID BIGINT NOT NULL, TicketStatusID INT,
  UpdatedByUserID VARCHAR(50), UpdateDateTime DATETIME, ReasonForReopen TEXT, AssignUserID VARCHAR(50), Comments TEXT);

CREATE TABLE TicketResolutions (
  TicketResolutionID BIGINT AUTO_INCREMENT PRIMARY KEY, TicketID BIGINT NOT NULL UNIQUE, ResolvedBy VARCHAR(50),
  ResolvedDate DATETIME, Solution LONGTEXT, ReleaseDeploymentSteps LONGTEXT);

CREATE TABLE TicketFiles (
  TicketFileID BIGINT AUTO_INCREMENT PRIMARY KEY, TicketID BIGINT, TicketUpdateID BIGINT, TicketResolutionID BIGINT,
  File LONGBLOB, FileContentType VARCHAR(100), FileName VARCHAR(255), UploadedDateTime DATETIME);

-- Timesheets: hours booked by a user on a ticket assigned to it; generated timesheets gather a customer's booked
-- and fixed hours of a period under its AMC (status 1 saved, 2 submitted, 3 pending approval, 4 approved).
CREATE TABLE TSInternalStatus (TSInternalStatusID INT PRIMARY KEY, TSInternalStatusName VARCHAR(100) NOT NULL);
INSERT INTO TSInternalStatus VALUES (1,'In progress'),(2,'Completed'),(3,'On hold');
CREATE TABLE GenTSStatus (GenTSStatusID INT PRIMARY KEY, GenTSStatusName VARCHAR(50) NOT NULL);
INSERT INTO GenTSStatus VALUES (1,'Saved'),(2,'Submitted'),(3,'Pending approval'),(4,'Approved');

CREATE TABLE Timesheets (
  TimesheetID BIGINT AUTO_INCREMENT PRIMARY KEY, UserID VARCHAR(50) NOT NULL, CustomerID VARCHAR(50), ProjectID VARCHAR(50),
  TicketID BIGINT NOT NULL, TSDate DATE NOT NULL, Hours DECIMAL(6,2) NOT NULL, Description VARCHAR(2000), Location INT,
  TSInternalStatusID INT, CreatedBy VARCHAR(50), CreatedDateTime DATETIME, ModifiedBy VARCHAR(50), ModifiedDateTime DATETIME,
  KEY (UserID, TSDate), KEY (CustomerID, TSDate));

CREATE TABLE GenTimesheets (
  GenTSID INT AUTO_INCREMENT PRIMARY KEY, CustomerID VARCHAR(50) NOT NULL, ProjectID VARCHAR(50), StartDate DATE,
  EndDate DATE, CustomerAMCID INT, GenTSStatus INT NOT NULL DEFAULT 1, GeneratedBy VARCHAR(50), GeneratedDateTime DATETIME,
  SubmittedBy VARCHAR(50), SubmittedDateTime DATETIME, ApprovedBy VARCHAR(50), ApprovedDateTime DATETIME,
  InvoiceNo VARCHAR(50), ModifiedBy VARCHAR(50), ModifiedDateTime DATETIME);

CREATE TABLE GenTimesheetDetails (
  GenTSID INT NOT NULL, TimesheetID BIGINT NOT NULL, BillableHours DECIMAL(6,2) NOT NULL DEFAULT 0, Description VARCHAR(2000),
  ApprovedHours DECIMAL(6,2), PRIMARY KEY (GenTSID, TimesheetID), UNIQUE (TimesheetID));

CREATE TABLE GenFixedHourDetails (
  GenTSID INT NOT NULL, TicketID BIGINT NOT NULL, BillableHours DECIMAL(6,2) NOT NULL DEFAULT 0,
  ClientApprovedHours DECIMAL(6,2), PRIMARY KEY (GenTSID, TicketID), UNIQUE (TicketID));

-- Holidays and working-day overrides (DayType 1 holiday, 0 working day)
CREATE TABLE Holidays (
  DayID INT AUTO_INCREMENT PRIMARY KEY, HolidayWeekendDate DATE NOT NULL UNIQUE, DayType INT NOT NULL DEFAULT 1,
  DayComment VARCHAR(500), WorkingHours INT NOT NULL DEFAULT 0);

-- Filled by the office's attendance card machine (a device this project does not hold): one row per card and day.
-- MachineID is the card number, which Employee.MachineId links to its employee.
CREATE TABLE Attendance (
  MachineID VARCHAR(50) NOT NULL, AttendanceDate DATE NOT NULL, InTime DATETIME, OutTime DATETIME,
  PRIMARY KEY (MachineID, AttendanceDate));

CREATE TABLE OutdoorEntries (
  EmployeeID VARCHAR(50) NOT NULL, ODDate DATE NOT NULL, InTime DATETIME NOT NULL, OutTime DATETIME, ProjectID VARCHAR(50),
  Remarks VARCHAR(1000), CreatedBy VARCHAR(50), CreatedDateTime DATETIME, ModifiedBy VARCHAR(50), ModifiedDateTime DATETIME,
  PRIMARY KEY (EmployeeID, ODDate, InTime));

-- Dashboard widgets and the roles that see them
CREATE TABLE DashboardWidgets (WidgetID INT PRIMARY KEY, WidgetName VARCHAR(100) NOT NULL, SortOrder INT NOT NULL DEFAULT 0);
INSERT INTO DashboardWidgets VALUES (1,'Ticket summary',1),(2,'My timesheet status',2),(3,'Employees timesheet status',3),
  (4,'Project-wise timesheets',4),(5,'Project-wise performance',5),(6,'Alerts',6),(7,'My attendance',7),(8,'Birthdays',8);
CREATE TABLE RoleWidgets (RoleID INT NOT NULL, WidgetID INT NOT NULL, PRIMARY KEY (RoleID, WidgetID));
INSERT INTO RoleWidgets VALUES (1,1),(1,3),(1,4),(1,5),(1,6),(1,8),(2,2),(2,3),(2,7),(2,8),(3,1),(3,2),(3,3),(3,4),(3,5),(3,6),
  (3,7),(3,8),(4,1),(4,2),(4,7),(4,8),(5,1);
