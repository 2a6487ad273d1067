-- Procedures of MemberData.svc: login and password reset, users and roles, states and countries, employees,
-- settings, grades.
DELIMITER //

-- Inserts the address when AddressID is 0 (and hands back its new ID), else updates it.
CREATE PROCEDURE SaveAddressRow(INOUT pAddressID INT, IN pAddress VARCHAR(500), IN pCity VARCHAR(100), IN pPIN VARCHAR(10),
  IN pStateID INT, IN pCountryName VARCHAR(100), IN pRegion VARCHAR(100), IN pLandlineNo VARCHAR(20),
  IN pMobileNo1 VARCHAR(20), IN pMobileNo2 VARCHAR(20))
BEGIN
  IF IFNULL(pAddressID, 0) = 0 OR NOT EXISTS (SELECT 1 FROM Address a WHERE a.AddressID = pAddressID) THEN
    INSERT INTO Address (Address, City, PIN, StateID, CountryName, Region, LandlineNo, MobileNo1, MobileNo2)
    VALUES (pAddress, pCity, pPIN, pStateID, pCountryName, pRegion, pLandlineNo, pMobileNo1, pMobileNo2);
    SET pAddressID = LAST_INSERT_ID();
  ELSE
    UPDATE Address a SET a.Address = pAddress, a.City = pCity, a.PIN = pPIN, a.StateID = pStateID,
      a.CountryName = IFNULL(pCountryName, a.CountryName), a.Region = IFNULL(pRegion, a.Region),
      a.LandlineNo = pLandlineNo, a.MobileNo1 = pMobileNo1, a.MobileNo2 = pMobileNo2
    WHERE a.AddressID = pAddressID;
  END IF;
END //

-- Users joined with the employee or customer contact they are linked to
CREATE VIEW UserDetails AS
  SELECT u.UserID, COALESCE(NULLIF(CONCAT_WS(' ', e.FirstName, e.LastName), ''), NULLIF(CONCAT_WS(' ', cc.FirstName, cc.LastName), ''), u.UserID) AS UserName,
         u.RoleID, r.RoleName, u.IsActive, u.RoleID = 1 AS IsAdmin, u.LastLoginDt, u.EmployeeID, u.CustomerContactID,
         cc.CustomerID, c.CompanyName AS CustomerName
  FROM Users u JOIN Roles r ON r.RoleID = u.RoleID
  LEFT JOIN Employee e ON e.EmployeeID = u.EmployeeID
  LEFT JOIN CustomerContact cc ON cc.CustomerContactID = u.CustomerContactID
  LEFT JOIN Customer c ON c.CustomerID = cc.CustomerID //

CREATE PROCEDURE MemberLogin(IN id VARCHAR(50), IN pwd VARCHAR(100))
proc: BEGIN
  DECLARE vActive INT DEFAULT (SELECT u.IsActive FROM Users u WHERE u.UserID = id AND u.UserPwd = SHA2(pwd, 256));
  IF vActive IS NULL THEN
    SELECT id AS UserID; SELECT 1 AS Status, 'Invalid user ID or password.' AS ErrMsg; LEAVE proc;
  END IF;
  IF vActive = 0 THEN
    SELECT id AS UserID; SELECT 2 AS Status, 'The user is not active.' AS ErrMsg; LEAVE proc;
  END IF;
  SELECT * FROM UserDetails d WHERE d.UserID = id;
  UPDATE Users u SET u.LastLoginDt = NOW() WHERE u.UserID = id;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE GenerateForgotPwdUID(IN UserID VARCHAR(50))
proc: BEGIN
  IF NOT EXISTS (SELECT 1 FROM Users u WHERE u.UserID = UserID AND u.IsActive = 1) THEN
    SELECT UserID; SELECT 1 AS Status, 'Unknown or inactive user.' AS ErrMsg; LEAVE proc;
  END IF;
  UPDATE Users u SET u.ResetPwdUID = UUID(), u.ResetPwdUIDDate = NOW() WHERE u.UserID = UserID;
  SELECT UserID;
  SELECT 0 AS Status, 'A password reset link has been generated.' AS ErrMsg;
END //

CREATE PROCEDURE CheckAllowResetPwd(IN UserID VARCHAR(50), IN UID VARCHAR(64))
BEGIN
  DECLARE vValid INT DEFAULT (SELECT COUNT(*) FROM Users u WHERE u.UserID = UserID AND u.ResetPwdUID = UID);
  SELECT UserID, vValid > 0 AS AllowReset;
  SELECT IF(vValid > 0, 0, 1) AS Status, IF(vValid > 0, '', 'The reset link is invalid or has been used.') AS ErrMsg;
END //

CREATE PROCEDURE ChangePassword(IN UserID VARCHAR(50), IN UID VARCHAR(64), IN UserPwd VARCHAR(100))
proc: BEGIN
  IF IFNULL(UserPwd, '') = '' OR NOT EXISTS (SELECT 1 FROM Users u WHERE u.UserID = UserID AND u.ResetPwdUID = UID) THEN
    SELECT UserID; SELECT 1 AS Status, 'The reset link is invalid or has been used.' AS ErrMsg; LEAVE proc;
  END IF;
  UPDATE Users u SET u.UserPwd = SHA2(UserPwd, 256), u.ResetPwdUID = NULL, u.ResetPwdUIDDate = NULL
  WHERE u.UserID = UserID;
  SELECT UserID;
  SELECT 0 AS Status, 'The password has been changed.' AS ErrMsg;
END //

CREATE PROCEDURE GetUsers(IN UserID VARCHAR(50))
BEGIN
  SELECT * FROM UserDetails d WHERE IFNULL(UserID, '') = '' OR d.UserID = UserID ORDER BY d.UserID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SaveUser(IN RecMode VARCHAR(20), IN UserID VARCHAR(50), IN UserPwd VARCHAR(100), IN RoleID INT,
  IN EmployeeID VARCHAR(50), IN CustomerContactID INT, IN UserStatus TINYINT(1), IN LoggedInUserID VARCHAR(50))
proc: BEGIN
  DECLARE vExists INT DEFAULT (SELECT COUNT(*) FROM Users u WHERE u.UserID = UserID);
  SET EmployeeID = NULLIF(EmployeeID, ''), CustomerContactID = NULLIF(CustomerContactID, 0);
  IF IFNULL(UserID, '') = '' OR NOT EXISTS (SELECT 1 FROM Roles r WHERE r.RoleID = RoleID) THEN
    SELECT UserID; SELECT 1 AS Status, 'A user ID and a known role are required.' AS ErrMsg; LEAVE proc;
  END IF;
  IF UPPER(LEFT(IFNULL(RecMode, ''), 1)) IN ('I', 'A') THEN
    IF vExists > 0 THEN
      SELECT UserID; SELECT 2 AS Status, CONCAT('User ', UserID, ' already exists.') AS ErrMsg; LEAVE proc;
    END IF;
    IF IFNULL(UserPwd, '') = '' THEN
      SELECT UserID; SELECT 1 AS Status, 'A password is required.' AS ErrMsg; LEAVE proc;
    END IF;
    INSERT INTO Users (UserID, UserPwd, RoleID, EmployeeID, CustomerContactID, IsActive, ModifiedBy, ModifiedOn)
    VALUES (UserID, SHA2(UserPwd, 256), RoleID, EmployeeID, CustomerContactID, UserStatus, LoggedInUserID, NOW());
  ELSEIF vExists = 0 THEN
    SELECT UserID; SELECT 3 AS Status, CONCAT('User ', UserID, ' not found.') AS ErrMsg; LEAVE proc;
  ELSE
    UPDATE Users u SET u.UserPwd = IF(IFNULL(UserPwd, '') = '', u.UserPwd, SHA2(UserPwd, 256)), u.RoleID = RoleID,
      u.EmployeeID = EmployeeID, u.CustomerContactID = CustomerContactID, u.IsActive = UserStatus,
      u.ModifiedBy = LoggedInUserID, u.ModifiedOn = NOW()
    WHERE u.UserID = UserID;
  END IF;
  SELECT UserID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteUser(IN UserID VARCHAR(50))
BEGIN
  DELETE u FROM Users u WHERE u.UserID = UserID;
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Status, IF(ROW_COUNT() > 0, 'Deleted.', 'User not found.') AS ErrMsg;
END //

CREATE PROCEDURE GetRoles(IN RoleID INT)
BEGIN
  SELECT r.RoleID, r.RoleName FROM Roles r WHERE IFNULL(RoleID, 0) = 0 OR r.RoleID = RoleID ORDER BY r.RoleID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE GetStates(IN StateID INT)
BEGIN
  SELECT s.StateID, s.StateName, s.CountryID, c.CountryName FROM States s JOIN Countries c ON c.CountryID = s.CountryID
  WHERE IFNULL(StateID, 0) = 0 OR s.StateID = StateID ORDER BY s.StateName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE GetCountries(IN CountryID INT)
BEGIN
  SELECT c.CountryID, c.CountryName FROM Countries c WHERE IFNULL(CountryID, 0) = 0 OR c.CountryID = CountryID
  ORDER BY c.CountryName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Employees with their department, user and both addresses
CREATE VIEW EmployeeList AS
  SELECT e.EmployeeID, CONCAT_WS(' ', e.FirstName, e.LastName) AS EmpName, e.FirstName, e.MiddleName, e.LastName,
         e.Gender, e.MaritalStatus, e.BirthDate, e.AnniversaryDate, e.Designation, e.DepartmentID, d.DepartmentName,
         e.JoinDate, e.ConfirmationDate, e.LeaveDate, e.EContactName, e.EContactNo, e.PersonalEmailID, e.PassportNo,
         e.PassportExpDate, e.AadhaarNo, e.PANNo, e.IsActive, e.HighestEducation, e.YearOfPassing, e.MSCertName,
         e.MSCertID, e.MSCertYearOfPassing, e.SoftwareSkills, e.OtherSkills, e.PrevCompName, e.PrevLocation,
         e.PrevDesignation, e.PrevReportingMgr, e.PrevMonthsWorked, e.ResonForLeaving, e.BankName, e.BankAccNo,
         e.IFSCCode, e.BankBranch, e.BankCity, e.EduDocRecd, e.MSCertDocRecd, e.CommAddDocRecd, e.PermAddDocRecd,
         e.AadhaarDocRecd, e.PanCardRecd, e.PassportRecd, e.IsApprovalUser, e.IsProjectManager, e.IsHR,
         e.MachineId, e.NAVEmpDimCode, e.NAVVendorNo, u.UserID,
         e.CContactName, e.AddressID, ca.Address, ca.City, ca.PIN, ca.StateID, cs.StateName, ca.LandlineNo,
         ca.MobileNo1, ca.MobileNo2,
         e.PContactName, e.PAddressID, pa.Address AS PAddress, pa.City AS PCity, pa.PIN AS PPIN, pa.StateID AS PStateID,
         ps.StateName AS PStateName, pa.LandlineNo AS PLandlineNo, pa.MobileNo1 AS PMobileNo1, pa.MobileNo2 AS PMobileNo2
  FROM Employee e LEFT JOIN Department d ON d.DepartmentID = e.DepartmentID
  LEFT JOIN Users u ON u.EmployeeID = e.EmployeeID
  LEFT JOIN Address ca ON ca.AddressID = e.AddressID LEFT JOIN States cs ON cs.StateID = ca.StateID
  LEFT JOIN Address pa ON pa.AddressID = e.PAddressID LEFT JOIN States ps ON ps.StateID = pa.StateID //

CREATE PROCEDURE GetEmployees(IN EmployeeID VARCHAR(50))
BEGIN
  SELECT * FROM EmployeeList l WHERE IFNULL(EmployeeID, '') = '' OR l.EmployeeID = EmployeeID ORDER BY l.EmployeeID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SaveEmployee(IN RecMode VARCHAR(20), IN EmployeeID VARCHAR(50), IN FirstName VARCHAR(100),
  IN MiddleName VARCHAR(100), IN LastName VARCHAR(100), IN Gender VARCHAR(10), IN MaritalStatus VARCHAR(20),
  IN BirthDate DATETIME, IN AnniDate DATETIME, IN Designation VARCHAR(100), IN DepartmentID INT, IN JoinDate DATETIME,
  IN ConfirmationDate DATETIME, IN LeaveDate DATETIME, IN EmergencyContactName VARCHAR(100),
  IN EmergencyContactNo VARCHAR(20), IN PersonalEmailID VARCHAR(100), IN PassportNo VARCHAR(20),
  IN PassportExpDate DATETIME, IN AadhaarNo VARCHAR(20), IN PANNo VARCHAR(20), IN IsActive INT,
  IN HighestEdu VARCHAR(100), IN YearOfPassing INT, IN MSCertName VARCHAR(100), IN MSCertID VARCHAR(50),
  IN MSCertYearOfPassing INT, IN SoftwareSkills TEXT, IN OtherSkills TEXT, IN PrevCompName VARCHAR(200),
  IN PrevLocation VARCHAR(100), IN PrevDesignation VARCHAR(100), IN PrevReportingMgr VARCHAR(100),
  IN PrevMonthsWorked INT, IN ReasonForLeaving VARCHAR(500), IN BankName VARCHAR(100), IN BankAccNo VARCHAR(50),
  IN IFSCCode VARCHAR(20), IN BankBranch VARCHAR(100), IN BankCity VARCHAR(100), IN EduDocRecd INT, IN MSCertRecd INT,
  IN CommAddrRecd INT, IN PermAddrRecd INT, IN AadhaarRecd INT, IN PanCardRecd INT, IN PassportRecd INT,
  IN IsApprovalUser INT, IN IsProjectManager INT, IN IsHR INT, IN CommContactName VARCHAR(100), IN AddressID INT,
  IN Address VARCHAR(500), IN City VARCHAR(100), IN PIN VARCHAR(10), IN StateID INT, IN LandlineNo VARCHAR(20),
  IN MobileNo1 VARCHAR(20), IN MobileNo2 VARCHAR(20), IN PermanentContactName VARCHAR(100), IN PAddressID INT,
  IN PAddress VARCHAR(500), IN PCity VARCHAR(100), IN PPIN VARCHAR(10), IN PStateID INT, IN PLandlineNo VARCHAR(20),
  IN PMobileNo1 VARCHAR(20), IN PMobileNo2 VARCHAR(20), IN MachineId VARCHAR(50), IN NAVEmpDimCode VARCHAR(50),
  IN NAVVendorNo VARCHAR(50))
proc: BEGIN
  DECLARE vExists INT DEFAULT (SELECT COUNT(*) FROM Employee e WHERE e.EmployeeID = EmployeeID);
  IF IFNULL(EmployeeID, '') = '' THEN
    SELECT EmployeeID; SELECT 1 AS Status, 'Employee ID is required.' AS ErrMsg; LEAVE proc;
  END IF;
  IF UPPER(LEFT(IFNULL(RecMode, ''), 1)) IN ('I', 'A') THEN
    IF vExists > 0 THEN
      SELECT EmployeeID; SELECT 2 AS Status, CONCAT('Employee ', EmployeeID, ' already exists.') AS ErrMsg; LEAVE proc;
    END IF;
    INSERT INTO Employee (EmployeeID) VALUES (EmployeeID);
  ELSEIF vExists = 0 THEN
    SELECT EmployeeID; SELECT 3 AS Status, CONCAT('Employee ', EmployeeID, ' not found.') AS ErrMsg; LEAVE proc;
  ELSE
    SELECT IFNULL(NULLIF(AddressID, 0), e.AddressID), IFNULL(NULLIF(PAddressID, 0), e.PAddressID) INTO AddressID, PAddressID
    FROM Employee e WHERE e.EmployeeID = EmployeeID;
  END IF;
  CALL SaveAddressRow(AddressID, Address, City, PIN, StateID, NULL, NULL, LandlineNo, MobileNo1, MobileNo2);
  CALL SaveAddressRow(PAddressID, PAddress, PCity, PPIN, PStateID, NULL, NULL, PLandlineNo, PMobileNo1, PMobileNo2);
  UPDATE Employee e SET e.FirstName = FirstName, e.MiddleName = MiddleName, e.LastName = LastName, e.Gender = Gender,
    e.MaritalStatus = MaritalStatus, e.BirthDate = BirthDate, e.AnniversaryDate = AnniDate, e.Designation = Designation,
    e.DepartmentID = NULLIF(DepartmentID, 0), e.JoinDate = JoinDate, e.ConfirmationDate = ConfirmationDate,
    e.LeaveDate = LeaveDate, e.EContactName = EmergencyContactName, e.EContactNo = EmergencyContactNo,
    e.PersonalEmailID = PersonalEmailID, e.PassportNo = PassportNo, e.PassportExpDate = PassportExpDate,
    e.AadhaarNo = AadhaarNo, e.PANNo = PANNo, e.IsActive = IsActive, e.HighestEducation = HighestEdu,
    e.YearOfPassing = YearOfPassing, e.MSCertName = MSCertName, e.MSCertID = MSCertID,
    e.MSCertYearOfPassing = MSCertYearOfPassing, e.SoftwareSkills = SoftwareSkills, e.OtherSkills = OtherSkills,
    e.PrevCompName = PrevCompName, e.PrevLocation = PrevLocation, e.PrevDesignation = PrevDesignation,
    e.PrevReportingMgr = PrevReportingMgr, e.PrevMonthsWorked = PrevMonthsWorked, e.ResonForLeaving = ReasonForLeaving,
    e.BankName = BankName, e.BankAccNo = BankAccNo, e.IFSCCode = IFSCCode, e.BankBranch = BankBranch,
    e.BankCity = BankCity, e.EduDocRecd = EduDocRecd, e.MSCertDocRecd = MSCertRecd, e.CommAddDocRecd = CommAddrRecd,
    e.PermAddDocRecd = PermAddrRecd, e.AadhaarDocRecd = AadhaarRecd, e.PanCardRecd = PanCardRecd,
    e.PassportRecd = PassportRecd, e.IsApprovalUser = IsApprovalUser, e.IsProjectManager = IsProjectManager,
    e.IsHR = IsHR, e.CContactName = CommContactName, e.AddressID = AddressID, e.PContactName = PermanentContactName,
    e.PAddressID = PAddressID, e.MachineId = MachineId, e.NAVEmpDimCode = NAVEmpDimCode, e.NAVVendorNo = NAVVendorNo
  WHERE e.EmployeeID = EmployeeID;
  SELECT EmployeeID, AddressID, PAddressID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteEmployee(IN EmployeeID VARCHAR(50))
proc: BEGIN
  IF EXISTS (SELECT 1 FROM Users u WHERE u.EmployeeID = EmployeeID) THEN
    SELECT 1 AS Status, 'A user is linked to the employee.' AS ErrMsg; LEAVE proc;
  END IF;
  DELETE a FROM Address a JOIN Employee e ON a.AddressID IN (e.AddressID, e.PAddressID) WHERE e.EmployeeID = EmployeeID;
  DELETE e FROM Employee e WHERE e.EmployeeID = EmployeeID;
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Status, IF(ROW_COUNT() > 0, 'Deleted.', 'Employee not found.') AS ErrMsg;
END //

-- Active employees no user is linked to, and the given one (so that an edit form shows its current link)
CREATE PROCEDURE GetUnMappedEmployees(IN EmployeeID VARCHAR(50))
BEGIN
  SELECT e.EmployeeID, CONCAT_WS(' ', e.FirstName, e.LastName) AS EmpName FROM Employee e
  WHERE e.IsActive = 1 AND (e.EmployeeID = EmployeeID OR NOT EXISTS (SELECT 1 FROM Users u WHERE u.EmployeeID = e.EmployeeID))
  ORDER BY e.EmployeeID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SaveEmpPhoto(IN RecMode VARCHAR(20), IN EmployeeID VARCHAR(50), IN File LONGBLOB,
  IN FileContentType VARCHAR(50), IN FileName VARCHAR(255))
proc: BEGIN
  IF NOT EXISTS (SELECT 1 FROM Employee e WHERE e.EmployeeID = EmployeeID) THEN
    SELECT EmployeeID; SELECT 1 AS Status, 'Employee not found.' AS ErrMsg; LEAVE proc;
  END IF;
  UPDATE Employee e SET e.Photo = File, e.PhotoContentType = FileContentType, e.PhotoFileName = FileName
  WHERE e.EmployeeID = EmployeeID;
  SELECT EmployeeID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE GetEmpPhoto(IN EmployeeID VARCHAR(50))
BEGIN
  SELECT e.EmployeeID, e.Photo, e.PhotoContentType, e.PhotoFileName FROM Employee e WHERE e.EmployeeID = EmployeeID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Active employees who may be assigned a ticket
CREATE PROCEDURE GetEmployeesForTicketAssignment(IN EmployeeID VARCHAR(50), IN TicketID BIGINT)
BEGIN
  SELECT l.EmployeeID, l.EmpName, l.UserID, l.Designation, l.DepartmentName FROM EmployeeList l
  WHERE l.IsActive = 1 AND (IFNULL(EmployeeID, '') = '' OR l.EmployeeID = EmployeeID) ORDER BY l.EmpName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Active employees who approve requests and have a user, for the approval configuration
CREATE PROCEDURE GetEmployeesForExpApprovalConfig(IN EmpUserID VARCHAR(50))
BEGIN
  SELECT l.EmployeeID, l.EmpName, l.UserID FROM EmployeeList l
  WHERE l.IsActive = 1 AND l.IsApprovalUser = 1 AND l.UserID IS NOT NULL
    AND (IFNULL(EmpUserID, '') = '' OR l.UserID <> EmpUserID) ORDER BY l.EmpName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE GetAppSettings(IN LoggedInUserID VARCHAR(50))
BEGIN
  SELECT s.*, st.StateName FROM AppSettings s LEFT JOIN States st ON st.StateID = s.StateID WHERE s.SettingsID = 1;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SaveConfigSettings(IN MailAuthUser VARCHAR(100), IN MailAuthPass VARCHAR(100), IN MailServer VARCHAR(100),
  IN MailPort VARCHAR(10), IN IsEnableSSL TINYINT(1), IN UserID VARCHAR(50), IN CompanyName VARCHAR(200),
  IN Address VARCHAR(500), IN City VARCHAR(100), IN Pin VARCHAR(10), IN StateID INT, IN LandlineNo VARCHAR(20),
  IN MobileNo1 VARCHAR(20), IN MobileNo2 VARCHAR(20), IN SupportEmailID VARCHAR(100), IN Website VARCHAR(100))
BEGIN
  UPDATE AppSettings s SET s.MailAuthUser = MailAuthUser, s.MailAuthPass = MailAuthPass, s.MailServer = MailServer,
    s.MailPort = MailPort, s.MailEnableSSL = IsEnableSSL, s.CompanyName = CompanyName, s.Address = Address,
    s.City = City, s.Pin = Pin, s.StateID = NULLIF(StateID, 0), s.LandlineNo = LandlineNo, s.Mobile1 = MobileNo1,
    s.Mobile2 = MobileNo2, s.SupportEmail = SupportEmailID, s.Website = Website, s.ModifiedBy = UserID, s.ModifiedOn = NOW()
  WHERE s.SettingsID = 1;
  SELECT 1 AS SettingsID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE SaveAppSettings(IN AllowTicReopenAfterDays INT, IN MinTSChars INT, IN PermanentClosedAfterDays INT,
  IN WorkingHoursPerDay INT, IN BREPAlertBeforeDays INT, IN AMCAlertBeforeDays INT, IN UserID VARCHAR(50),
  IN Allow20TicketIDs TEXT, IN CLPerMonth DECIMAL(5,2), IN SLPerMonth DECIMAL(5,2), IN MinHoursForHalfCompOff INT,
  IN MinHoursForFullCompOff INT)
BEGIN
  UPDATE AppSettings s SET s.AllowTicketReopenAfterDays = AllowTicReopenAfterDays, s.MinTSCommentsChars = MinTSChars,
    s.PermamentClosedTicketAfterDays = PermanentClosedAfterDays, s.WorkingHoursPerDay = WorkingHoursPerDay,
    s.BREPDays = BREPAlertBeforeDays, s.AMCDays = AMCAlertBeforeDays, s.Allow20TicketIDs = Allow20TicketIDs,
    s.CLPerMonth = CLPerMonth, s.SLPerMonth = SLPerMonth, s.MinHoursForHalfCompOff = MinHoursForHalfCompOff,
    s.MinHoursForFullCompOff = MinHoursForFullCompOff, s.ModifiedBy = UserID, s.ModifiedOn = NOW()
  WHERE s.SettingsID = 1;
  SELECT 1 AS SettingsID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE SavePeriodLockSettings(IN UserID VARCHAR(50), IN AllowTimesheetForDays INT, IN AllowODForDays INT,
  IN AllowLeaveRequestForDays INT, IN PeriodLockDate DATETIME)
BEGIN
  UPDATE AppSettings s SET s.AllowTimesheetForDays = AllowTimesheetForDays, s.AllowODForDays = AllowODForDays,
    s.AllowLeaveRequestForDays = AllowLeaveRequestForDays,
    s.PeriodLockDate = IF(PeriodLockDate < '1900-01-01', NULL, PeriodLockDate), s.ModifiedBy = UserID, s.ModifiedOn = NOW()
  WHERE s.SettingsID = 1;
  SELECT 1 AS SettingsID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE GetGrades(IN GradeID INT)
BEGIN
  SELECT g.GradeID, g.Grade, g.Description, g.ImplementationIncPerc, g.SupportIncPerc FROM Grade g
  WHERE IFNULL(GradeID, 0) = 0 OR g.GradeID = GradeID ORDER BY g.Grade;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SaveGrade(IN RecMode VARCHAR(20), IN GradeID INT, IN Grade VARCHAR(50), IN Description VARCHAR(255),
  IN ImpIncPerc DECIMAL(9,4), IN SupIncPerc DECIMAL(9,4))
proc: BEGIN
  IF EXISTS (SELECT 1 FROM Grade g WHERE g.Grade = Grade AND g.GradeID <> IFNULL(GradeID, 0)) THEN
    SELECT GradeID; SELECT 2 AS Status, CONCAT('Grade ', Grade, ' already exists.') AS ErrMsg; LEAVE proc;
  END IF;
  IF IFNULL(GradeID, 0) = 0 THEN
    INSERT INTO Grade (Grade, Description, ImplementationIncPerc, SupportIncPerc) VALUES (Grade, Description, ImpIncPerc, SupIncPerc);
    SET GradeID = LAST_INSERT_ID();
  ELSE
    UPDATE Grade g SET g.Grade = Grade, g.Description = Description, g.ImplementationIncPerc = ImpIncPerc,
      g.SupportIncPerc = SupIncPerc WHERE g.GradeID = GradeID;
  END IF;
  SELECT GradeID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteGrade(IN GradeID INT)
proc: BEGIN
  IF EXISTS (SELECT 1 FROM EmployeeGrading eg WHERE eg.GradeID = GradeID) THEN
    SELECT 1 AS Status, 'The grade is given to employees.' AS ErrMsg; LEAVE proc;
  END IF;
  DELETE g FROM Grade g WHERE g.GradeID = GradeID;
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Status, IF(ROW_COUNT() > 0, 'Deleted.', 'Grade not found.') AS ErrMsg;
END //

CREATE PROCEDURE GetEmpGrading(IN EmployeeID VARCHAR(50))
BEGIN
  SELECT eg.EmployeeID, CONCAT_WS(' ', e.FirstName, e.LastName) AS EmpName, eg.GradeID, g.Grade, eg.StartDate, eg.EndDate
  FROM EmployeeGrading eg JOIN Grade g ON g.GradeID = eg.GradeID JOIN Employee e ON e.EmployeeID = eg.EmployeeID
  WHERE IFNULL(EmployeeID, '') = '' OR eg.EmployeeID = EmployeeID ORDER BY eg.EmployeeID, eg.StartDate;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Count is text: the caller joins the counts of a list into it.
CREATE PROCEDURE SaveEmpGrading(IN RecMode VARCHAR(20), IN EmployeeID VARCHAR(50), IN GradeID INT, IN StartDate DATETIME,
  IN EndDate DATETIME, IN ModifiedBy VARCHAR(50), IN OldStartDate DATETIME)
proc: BEGIN
  SET EndDate = IF(EndDate < '1900-01-01', NULL, EndDate);
  IF NOT EXISTS (SELECT 1 FROM Employee e WHERE e.EmployeeID = EmployeeID)
     OR NOT EXISTS (SELECT 1 FROM Grade g WHERE g.GradeID = GradeID) THEN
    SELECT CAST('0' AS CHAR(1000)) AS Count; SELECT 1 AS Status, 'Unknown employee or grade.' AS ErrMsg; LEAVE proc;
  END IF;
  DELETE eg FROM EmployeeGrading eg WHERE eg.EmployeeID = EmployeeID AND eg.StartDate = DATE(IFNULL(OldStartDate, StartDate));
  INSERT INTO EmployeeGrading (EmployeeID, StartDate, GradeID, EndDate, ModifiedBy, ModifiedOn)
  VALUES (EmployeeID, StartDate, GradeID, EndDate, ModifiedBy, NOW());
  SELECT CAST('1' AS CHAR(1000)) AS Count;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteEmpGrading(IN EmployeeID VARCHAR(50), IN StartDate DATETIME, IN LoggedInUserID VARCHAR(50))
BEGIN
  DELETE eg FROM EmployeeGrading eg WHERE eg.EmployeeID = EmployeeID AND eg.StartDate = DATE(StartDate);
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Status, IF(ROW_COUNT() > 0, 'Deleted.', 'Grading not found.') AS ErrMsg;
END //

DELIMITER ;

-- Customers and their contacts
DELIMITER //

CREATE PROCEDURE GetCustomers(IN CustomerID VARCHAR(50))
BEGIN
  SELECT c.CustomerID, c.CompanyName, c.GSTNumber, c.PANNumber, c.IsActive, c.SendTicketAgeingEmail, c.AddressID,
         a.Address, a.City, a.PIN, a.StateID, s.StateName, a.CountryName, a.Region, a.LandlineNo, a.MobileNo1, a.MobileNo2
  FROM Customer c LEFT JOIN Address a ON a.AddressID = c.AddressID LEFT JOIN States s ON s.StateID = a.StateID
  WHERE IFNULL(CustomerID, '') = '' OR c.CustomerID = CustomerID ORDER BY c.CompanyName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SaveCustomer(IN RecMode VARCHAR(20), IN CustomerID VARCHAR(50), IN CompanyName VARCHAR(200),
  IN GSTNumber VARCHAR(20), IN PANNumber VARCHAR(20), IN AddressID INT, IN Address VARCHAR(500), IN City VARCHAR(100),
  IN Pin VARCHAR(10), IN StateID INT, IN LandlineNo VARCHAR(20), IN MobileNo1 VARCHAR(20), IN MobileNo2 VARCHAR(20),
  IN IsActive INT, IN CountryName VARCHAR(100), IN Region VARCHAR(100), IN SendTicketAgeingEmail INT)
proc: BEGIN
  DECLARE vExists INT DEFAULT (SELECT COUNT(*) FROM Customer c WHERE c.CustomerID = CustomerID);
  IF IFNULL(CustomerID, '') = '' THEN
    SELECT CustomerID; SELECT 1 AS Status, 'Customer ID is required.' AS ErrMsg; LEAVE proc;
  END IF;
  IF UPPER(LEFT(IFNULL(RecMode, ''), 1)) IN ('I', 'A') THEN
    IF vExists > 0 THEN
      SELECT CustomerID; SELECT 2 AS Status, CONCAT('Customer ', CustomerID, ' already exists.') AS ErrMsg; LEAVE proc;
    END IF;
    INSERT INTO Customer (CustomerID) VALUES (CustomerID);
  ELSEIF vExists = 0 THEN
    SELECT CustomerID; SELECT 3 AS Status, CONCAT('Customer ', CustomerID, ' not found.') AS ErrMsg; LEAVE proc;
  ELSE
    SELECT IFNULL(NULLIF(AddressID, 0), c.AddressID) INTO AddressID FROM Customer c WHERE c.CustomerID = CustomerID;
  END IF;
  CALL SaveAddressRow(AddressID, Address, City, Pin, StateID, CountryName, Region, LandlineNo, MobileNo1, MobileNo2);
  UPDATE Customer c SET c.CompanyName = CompanyName, c.GSTNumber = GSTNumber, c.PANNumber = PANNumber,
    c.AddressID = AddressID, c.IsActive = IsActive, c.SendTicketAgeingEmail = SendTicketAgeingEmail
  WHERE c.CustomerID = CustomerID;
  SELECT CustomerID, AddressID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteCustomer(IN CustomerID VARCHAR(50))
proc: BEGIN
  IF EXISTS (SELECT 1 FROM Project p WHERE p.CustomerID = CustomerID) THEN
    SELECT 1 AS Status, 'The customer has projects.' AS ErrMsg; LEAVE proc;
  END IF;
  DELETE a FROM Address a JOIN Customer c ON c.AddressID = a.AddressID WHERE c.CustomerID = CustomerID;
  DELETE cc FROM CustomerContact cc WHERE cc.CustomerID = CustomerID;
  DELETE c FROM Customer c WHERE c.CustomerID = CustomerID;
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Status, IF(ROW_COUNT() > 0, 'Deleted.', 'Customer not found.') AS ErrMsg;
END //

CREATE PROCEDURE GetCustomerList(IN CustID VARCHAR(50))
BEGIN
  SELECT c.CustomerID, c.CompanyName FROM Customer c
  WHERE IFNULL(CustID, '') = '' OR c.CustomerID = CustID ORDER BY c.CompanyName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE GetCustomerContacts(IN CustomerID VARCHAR(50))
BEGIN
  SELECT cc.CustomerContactID, cc.CustomerID, c.CompanyName, cc.FirstName, cc.MiddleName, cc.LastName, cc.Gender,
         CONCAT_WS(' ', cc.FirstName, cc.LastName) AS ContactName, u.UserID
  FROM CustomerContact cc JOIN Customer c ON c.CustomerID = cc.CustomerID
  LEFT JOIN Users u ON u.CustomerContactID = cc.CustomerContactID
  WHERE IFNULL(CustomerID, '') = '' OR cc.CustomerID = CustomerID ORDER BY cc.FirstName, cc.LastName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE GetUnMappedCustomerContacts(IN CustomerID VARCHAR(50))
BEGIN
  SELECT cc.CustomerContactID, cc.CustomerID, c.CompanyName, CONCAT_WS(' ', cc.FirstName, cc.LastName) AS ContactName
  FROM CustomerContact cc JOIN Customer c ON c.CustomerID = cc.CustomerID
  WHERE (IFNULL(CustomerID, '') = '' OR cc.CustomerID = CustomerID)
    AND NOT EXISTS (SELECT 1 FROM Users u WHERE u.CustomerContactID = cc.CustomerContactID)
  ORDER BY c.CompanyName, ContactName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SaveCustomerContact(IN RecMode VARCHAR(20), IN CustomerID VARCHAR(50), IN CustomerContactID INT,
  IN FirstName VARCHAR(100), IN MiddleName VARCHAR(100), IN LastName VARCHAR(100), IN Gender VARCHAR(10))
proc: BEGIN
  IF NOT EXISTS (SELECT 1 FROM Customer c WHERE c.CustomerID = CustomerID) THEN
    SELECT CustomerContactID; SELECT 1 AS Status, 'Customer not found.' AS ErrMsg; LEAVE proc;
  END IF;
  IF IFNULL(CustomerContactID, 0) = 0 THEN
    INSERT INTO CustomerContact (CustomerID, FirstName, MiddleName, LastName, Gender)
    VALUES (CustomerID, FirstName, MiddleName, LastName, Gender);
    SET CustomerContactID = LAST_INSERT_ID();
  ELSE
    UPDATE CustomerContact cc SET cc.CustomerID = CustomerID, cc.FirstName = FirstName, cc.MiddleName = MiddleName,
      cc.LastName = LastName, cc.Gender = Gender
    WHERE cc.CustomerContactID = CustomerContactID;
  END IF;
  SELECT CustomerContactID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteCustomerContact(IN CustomerContactID INT)
proc: BEGIN
  IF EXISTS (SELECT 1 FROM Users u WHERE u.CustomerContactID = CustomerContactID) THEN
    SELECT 1 AS Status, 'A user is linked to the contact.' AS ErrMsg; LEAVE proc;
  END IF;
  DELETE cc FROM CustomerContact cc WHERE cc.CustomerContactID = CustomerContactID;
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Status, IF(ROW_COUNT() > 0, 'Deleted.', 'Contact not found.') AS ErrMsg;
END //

DELIMITER ;

-- AMC contracts and lines, BREP, and the lists for generated timesheets.
-- A date before 1900 is the 0001-01-01 of a date the client left out: not given.
DELIMITER //

CREATE VIEW AMCList AS
  SELECT a.CustAMCID, a.CustomerID, c.CompanyName AS CustomerName, a.ProjectID, p.ProjectName, a.AMCStartDate,
         a.AMCEndDate, IFNULL(l.PurchaseDays, 0) AS PurchaseDays, CAST(IFNULL(l.PurchaseHours, 0) AS SIGNED) AS PurchaseHours,
         IFNULL(l.AMCPerDayRate, 0) AS AMCPerDayRate, IFNULL(l.AMCAmount, 0) AS AMCAmount, a.ConsumedHours,
         IFNULL(l.PurchaseHours, 0) + a.CarryFwdHours - a.ConsumedHours AS BalanceHours, a.CarryFwdAMCHoursFlag,
         a.CarryFwdHours, a.WorkingHoursPerDay, a.IsActive, a.AMCType, a.CreatedBy, a.CreatedDateTime, a.ModifiedBy,
         a.ModifiedDateTime
  FROM CustomerAMC a JOIN Customer c ON c.CustomerID = a.CustomerID LEFT JOIN Project p ON p.ProjectID = a.ProjectID
  LEFT JOIN (SELECT x.CustAMCID, SUM(x.PurDays) AS PurchaseDays, SUM(x.PurHours) AS PurchaseHours,
                    MAX(x.PerDayRate) AS AMCPerDayRate, SUM(x.Amount) AS AMCAmount
             FROM CustomerAMCLines x GROUP BY x.CustAMCID) l ON l.CustAMCID = a.CustAMCID //

CREATE PROCEDURE GetCustomersAMCDetails(IN CustomerAMCID INT, IN CustomerID VARCHAR(50), IN LoggedInUserID VARCHAR(50))
BEGIN
  SELECT * FROM AMCList l WHERE (IFNULL(CustomerAMCID, 0) = 0 OR l.CustAMCID = CustomerAMCID)
    AND (IFNULL(CustomerID, '') = '' OR l.CustomerID = CustomerID) ORDER BY l.CustomerName, l.AMCStartDate, l.CustAMCID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SaveCustomerAMC(IN RecMode VARCHAR(20), IN CustAMCID INT, IN CustomerID VARCHAR(50), IN ProjectID VARCHAR(50),
  IN StartDate DATETIME, IN EndDate DATETIME, IN WorkingHoursPerDay INT, IN LoggedInUser VARCHAR(50), IN IsActive INT,
  IN CustAMCType INT)
proc: BEGIN
  IF NOT EXISTS (SELECT 1 FROM Project p WHERE p.ProjectID = ProjectID AND p.CustomerID = CustomerID) THEN
    SELECT CustAMCID; SELECT 1 AS Status, 'The project is not one of the customer''s.' AS ErrMsg; LEAVE proc;
  END IF;
  SET StartDate = IF(StartDate < '1900-01-01', NULL, StartDate), EndDate = IF(EndDate < '1900-01-01', NULL, EndDate);
  IF IFNULL(CustAMCID, 0) = 0 THEN
    INSERT INTO CustomerAMC (CustomerID, CreatedBy, CreatedDateTime) VALUES (CustomerID, LoggedInUser, NOW());
    SET CustAMCID = LAST_INSERT_ID();
  ELSEIF NOT EXISTS (SELECT 1 FROM CustomerAMC a WHERE a.CustAMCID = CustAMCID) THEN
    SELECT CustAMCID; SELECT 3 AS Status, 'AMC not found.' AS ErrMsg; LEAVE proc;
  END IF;
  UPDATE CustomerAMC a SET a.CustomerID = CustomerID, a.ProjectID = ProjectID,
    a.AMCStartDate = IFNULL(StartDate, a.AMCStartDate), a.AMCEndDate = IFNULL(EndDate, a.AMCEndDate),
    a.WorkingHoursPerDay = WorkingHoursPerDay, a.IsActive = IsActive, a.AMCType = CustAMCType,
    a.ModifiedBy = LoggedInUser, a.ModifiedDateTime = NOW()
  WHERE a.CustAMCID = CustAMCID;
  SELECT CustAMCID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteCustomerAMC(IN CustomerAMCID INT)
BEGIN
  DELETE l FROM CustomerAMCLines l WHERE l.CustAMCID = CustomerAMCID;
  DELETE a FROM CustomerAMC a WHERE a.CustAMCID = CustomerAMCID;
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Status, IF(ROW_COUNT() > 0, 'Deleted.', 'AMC not found.') AS ErrMsg;
END //

-- Makes the contract the active one of its project
CREATE PROCEDURE ActivateCustomerAMC(IN CustomerAMCID INT)
proc: BEGIN
  DECLARE vProjectID VARCHAR(50) DEFAULT (SELECT a.ProjectID FROM CustomerAMC a WHERE a.CustAMCID = CustomerAMCID);
  IF NOT EXISTS (SELECT 1 FROM CustomerAMC a WHERE a.CustAMCID = CustomerAMCID) THEN
    SELECT 1 AS Status, 'AMC not found.' AS ErrMsg; LEAVE proc;
  END IF;
  UPDATE CustomerAMC a SET a.IsActive = (a.CustAMCID = CustomerAMCID), a.ModifiedDateTime = NOW()
  WHERE a.CustAMCID = CustomerAMCID OR a.ProjectID = vProjectID;
  SELECT 0 AS Status, 'Activated.' AS ErrMsg;
END //

CREATE PROCEDURE GetCustomersAMCLines(IN CustomerAMCID INT)
BEGIN
  SELECT l.CustAMCID, l.AMCLineDate, l.PurDays, l.PurHours, l.PerDayRate, l.Amount, l.InvoiceNo, l.InvoiceDate,
         l.PaidDate, l.AMCLineRemarks, l.ModifiedBy, l.ModifiedDateTime
  FROM CustomerAMCLines l WHERE l.CustAMCID = CustomerAMCID ORDER BY l.AMCLineDate;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- One line of hours bought, keyed by its date. Count is text: the caller joins the counts of a list into it.
CREATE PROCEDURE SaveAMCLine(IN RecMode VARCHAR(20), IN CustAMCID INT, IN AMCLineDate DATETIME, IN PurDays DECIMAL(18,2),
  IN PurHours DECIMAL(18,2), IN PerDayRate DECIMAL(18,2), IN Amount DECIMAL(18,2), IN InvoiceNo VARCHAR(50),
  IN InvoiceDate DATETIME, IN PaidDate DATETIME, IN AMCLineRemarks VARCHAR(500), IN ModifiedBy VARCHAR(50))
proc: BEGIN
  IF NOT EXISTS (SELECT 1 FROM CustomerAMC a WHERE a.CustAMCID = CustAMCID) OR AMCLineDate < '1900-01-01' THEN
    SELECT CAST('0' AS CHAR(1000)) AS Count; SELECT 1 AS Status, 'An AMC and a line date are required.' AS ErrMsg; LEAVE proc;
  END IF;
  INSERT INTO CustomerAMCLines (CustAMCID, AMCLineDate, PurDays, PurHours, PerDayRate, Amount, InvoiceNo, InvoiceDate,
    PaidDate, AMCLineRemarks, ModifiedBy, ModifiedDateTime)
  VALUES (CustAMCID, AMCLineDate, PurDays, PurHours, PerDayRate, Amount, InvoiceNo, InvoiceDate, PaidDate, AMCLineRemarks,
    ModifiedBy, NOW())
  ON DUPLICATE KEY UPDATE PurDays = VALUES(PurDays), PurHours = VALUES(PurHours), PerDayRate = VALUES(PerDayRate),
    Amount = VALUES(Amount), InvoiceNo = VALUES(InvoiceNo), InvoiceDate = VALUES(InvoiceDate), PaidDate = VALUES(PaidDate),
    AMCLineRemarks = VALUES(AMCLineRemarks), ModifiedBy = VALUES(ModifiedBy), ModifiedDateTime = NOW();
  SELECT CAST('1' AS CHAR(1000)) AS Count;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteCustomerAMCLine(IN CustomerAMCID INT, IN AMCLineDate DATETIME, IN LoggedInUserID VARCHAR(50))
BEGIN
  DELETE l FROM CustomerAMCLines l WHERE l.CustAMCID = CustomerAMCID AND l.AMCLineDate = DATE(AMCLineDate);
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Status, IF(ROW_COUNT() > 0, 'Deleted.', 'Line not found.') AS ErrMsg;
END //

CREATE PROCEDURE GetCustomersBREPDetails(IN CustomerBREPID INT, IN CustomerID VARCHAR(50))
BEGIN
  SELECT b.CustBREPID, b.CustomerID, c.CompanyName AS CustomerName, b.ProductID, p.ProductName, b.BREPDate, b.BREPDueDate,
         b.BREPPaidDate, b.BREPAmount, b.CreatedBy, b.CreatedDateTime, b.ModifiedBy, b.ModifiedDateTime
  FROM CustomerBREP b JOIN Customer c ON c.CustomerID = b.CustomerID LEFT JOIN Product p ON p.ProductID = b.ProductID
  WHERE (IFNULL(CustomerBREPID, 0) = 0 OR b.CustBREPID = CustomerBREPID)
    AND (IFNULL(CustomerID, '') = '' OR b.CustomerID = CustomerID) ORDER BY b.BREPDate, b.CustBREPID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SaveCustomerBREP(IN RecMode VARCHAR(20), IN CustomerBREPID INT, IN CustomerID VARCHAR(50), IN ProductID INT,
  IN BREPDate DATETIME, IN BREPDueDate DATETIME, IN BREPPaidDate DATETIME, IN BREPAmount DECIMAL(18,2),
  IN LoggedInUser VARCHAR(50))
proc: BEGIN
  IF NOT EXISTS (SELECT 1 FROM Customer c WHERE c.CustomerID = CustomerID) THEN
    SELECT CustomerBREPID AS CustBREPID; SELECT 1 AS Status, 'Customer not found.' AS ErrMsg; LEAVE proc;
  END IF;
  SET BREPDate = IF(BREPDate < '1900-01-01', NULL, BREPDate), BREPDueDate = IF(BREPDueDate < '1900-01-01', NULL, BREPDueDate);
  IF IFNULL(CustomerBREPID, 0) = 0 THEN
    INSERT INTO CustomerBREP (CustomerID, CreatedBy, CreatedDateTime) VALUES (CustomerID, LoggedInUser, NOW());
    SET CustomerBREPID = LAST_INSERT_ID();
  ELSEIF NOT EXISTS (SELECT 1 FROM CustomerBREP b WHERE b.CustBREPID = CustomerBREPID) THEN
    SELECT CustomerBREPID AS CustBREPID; SELECT 3 AS Status, 'BREP not found.' AS ErrMsg; LEAVE proc;
  END IF;
  UPDATE CustomerBREP b SET b.CustomerID = CustomerID, b.ProductID = NULLIF(ProductID, 0),
    b.BREPDate = IFNULL(BREPDate, b.BREPDate), b.BREPDueDate = IFNULL(BREPDueDate, b.BREPDueDate),
    b.BREPPaidDate = BREPPaidDate, b.BREPAmount = BREPAmount, b.ModifiedBy = LoggedInUser, b.ModifiedDateTime = NOW()
  WHERE b.CustBREPID = CustomerBREPID;
  SELECT CustomerBREPID AS CustBREPID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteCustomerBREP(IN CustomerBREPID INT)
BEGIN
  DELETE b FROM CustomerBREP b WHERE b.CustBREPID = CustomerBREPID;
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Status, IF(ROW_COUNT() > 0, 'Deleted.', 'BREP not found.') AS ErrMsg;
END //

-- Customers that hold an active AMC, and a customer's projects under one
CREATE PROCEDURE GetCustomerListForGenTS(IN CustID VARCHAR(50))
BEGIN
  SELECT DISTINCT a.CustomerID, a.CustomerName AS CompanyName FROM AMCList a
  WHERE a.IsActive = 1 AND (IFNULL(CustID, '') = '' OR a.CustomerID = CustID) ORDER BY a.CustomerName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE GetProjectListForGenTS(IN ProjID VARCHAR(50), IN CustID VARCHAR(50))
BEGIN
  SELECT DISTINCT a.ProjectID, a.ProjectName, a.CustomerID, a.CustAMCID FROM AMCList a
  WHERE a.IsActive = 1 AND (IFNULL(CustID, '') = '' OR a.CustomerID = CustID)
    AND (IFNULL(ProjID, '') = '' OR a.ProjectID = ProjID) ORDER BY a.ProjectName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

DELIMITER ;

-- AMC hours used: the hours of the AMC's approved generated timesheets (db/Timesheets.sql)
DELIMITER //

CREATE PROCEDURE UpdateAMCConsumedHours(IN pCustAMCID INT)
  UPDATE CustomerAMC a SET a.ConsumedHours = (SELECT IFNULL(SUM(x.Hours), 0) FROM GenTimesheets h
    JOIN GenTimesheetHours x ON x.GenTSID = h.GenTSID WHERE h.CustomerAMCID = pCustAMCID AND h.GenTSStatus = 4)
  WHERE a.CustAMCID = pCustAMCID //

CREATE PROCEDURE CalculateAMCHours(IN CustomerAMCID INT, IN CustomerID VARCHAR(50), IN LoggedInUser VARCHAR(50))
BEGIN
  CALL UpdateAMCConsumedHours(CustomerAMCID);
  SELECT * FROM AMCList l WHERE l.CustAMCID = CustomerAMCID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Hours bought (AMC lines) and used (approved generated timesheets) per month of the contract, with the balance.
-- MemberData passes CustomerAMCID, CustomerID and LoggedInUser; Tickets passes UserID, ProjectID and CustomerAMCID.
CREATE PROCEDURE GetCustomerAMCMonthlySummary(IN CustomerAMCID INT, IN CustomerID VARCHAR(50), IN LoggedInUser VARCHAR(50),
  IN UserID VARCHAR(50), IN ProjectID VARCHAR(50))
BEGIN
  WITH RECURSIVE months AS (
    SELECT a.CustAMCID, a.CarryFwdHours, CAST(DATE_FORMAT(a.AMCStartDate, '%Y-%m-01') AS DATE) AS MonthStart, a.AMCEndDate
    FROM CustomerAMC a WHERE (IFNULL(CustomerAMCID, 0) = 0 OR a.CustAMCID = CustomerAMCID)
      AND (IFNULL(CustomerID, '') = '' OR a.CustomerID = CustomerID) AND (IFNULL(ProjectID, '') = '' OR a.ProjectID = ProjectID)
      AND a.AMCStartDate IS NOT NULL AND a.AMCEndDate IS NOT NULL
    UNION ALL
    SELECT m.CustAMCID, m.CarryFwdHours, m.MonthStart + INTERVAL 1 MONTH, m.AMCEndDate FROM months m
    WHERE m.MonthStart + INTERVAL 1 MONTH <= m.AMCEndDate),
  totals AS (
    SELECT m.CustAMCID, m.MonthStart, m.CarryFwdHours,
           (SELECT IFNULL(SUM(l.PurHours), 0) FROM CustomerAMCLines l WHERE l.CustAMCID = m.CustAMCID
              AND l.AMCLineDate >= m.MonthStart AND l.AMCLineDate < m.MonthStart + INTERVAL 1 MONTH) AS PurchasedHours,
           (SELECT IFNULL(SUM(x.Hours), 0) FROM GenTimesheets h JOIN GenTimesheetHours x ON x.GenTSID = h.GenTSID
            WHERE h.CustomerAMCID = m.CustAMCID AND h.GenTSStatus = 4
              AND x.HoursDate >= m.MonthStart AND x.HoursDate < m.MonthStart + INTERVAL 1 MONTH) AS UsedHours
    FROM months m)
  SELECT t.CustAMCID, DATE_FORMAT(t.MonthStart, '%m/%Y') AS ForMonth, t.PurchasedHours, t.UsedHours,
         t.CarryFwdHours + SUM(t.PurchasedHours - t.UsedHours) OVER (PARTITION BY t.CustAMCID ORDER BY t.MonthStart) AS BalanceHours
  FROM totals t ORDER BY t.CustAMCID, t.MonthStart;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

DELIMITER ;
