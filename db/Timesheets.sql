-- Procedures of Timesheets.svc: booking, generated timesheets and their approval, active AMC lookups.
DELIMITER //

CREATE PROCEDURE GetTSinternalstatus(IN TSInternalStatusID INT)
BEGIN
  SELECT s.TSInternalStatusID, s.TSInternalStatusName FROM TSInternalStatus s
  WHERE IFNULL(TSInternalStatusID, 0) = 0 OR s.TSInternalStatusID = TSInternalStatusID ORDER BY s.TSInternalStatusID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE VIEW TimesheetList AS
  SELECT ts.TimesheetID, ts.UserID, u.EmployeeID, CONCAT_WS(' ', e.FirstName, e.LastName) AS EmpName, ts.CustomerID,
         c.CompanyName AS CustomerName, ts.ProjectID, p.ProjectName, ts.TicketID, t.ShortTitle, t.IsBillable, ts.TSDate AS `Date`,
         ts.Hours, ts.Description, ts.Location, ts.TSInternalStatusID, s.TSInternalStatusName, g.GenTSID, g.BillableHours,
         g.ApprovedHours
  FROM Timesheets ts JOIN Tickets t ON t.TicketID = ts.TicketID LEFT JOIN Users u ON u.UserID = ts.UserID
  LEFT JOIN Employee e ON e.EmployeeID = u.EmployeeID LEFT JOIN Customer c ON c.CustomerID = ts.CustomerID
  LEFT JOIN Project p ON p.ProjectID = ts.ProjectID LEFT JOIN TSInternalStatus s ON s.TSInternalStatusID = ts.TSInternalStatusID
  LEFT JOIN GenTimesheetDetails g ON g.TimesheetID = ts.TimesheetID //

CREATE PROCEDURE GetTimesheetsByUserID(IN TimesheetID BIGINT, IN ProjectID VARCHAR(50), IN TicketID BIGINT,
  IN UserID VARCHAR(50), IN StartDate DATETIME, IN EndDate DATETIME, IN TimesheetFilterType VARCHAR(20))
BEGIN
  SELECT * FROM TimesheetList l WHERE l.UserID = UserID AND (IFNULL(TimesheetID, 0) = 0 OR l.TimesheetID = TimesheetID)
    AND (IFNULL(ProjectID, '') = '' OR l.ProjectID = ProjectID) AND (IFNULL(TicketID, 0) = 0 OR l.TicketID = TicketID)
    AND (StartDate IS NULL OR l.`Date` >= DATE(StartDate)) AND (EndDate IS NULL OR l.`Date` <= DATE(EndDate))
  ORDER BY l.`Date`, l.TimesheetID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Assigned, booked and remaining hours of the user on its assigned tickets (or one)
CREATE PROCEDURE GetAssignedHoursForTSBookingByUserID(IN TicketID BIGINT, IN UserID VARCHAR(50))
BEGIN
  SELECT a.TicketID, t.ShortTitle, a.AssignedHours, a.AdditionalHours, a.AssignedHours + a.AdditionalHours AS TotalAssignedHours,
         IFNULL(b.Booked, 0) AS BookedHours, a.AssignedHours + a.AdditionalHours - IFNULL(b.Booked, 0) AS RemainingHours
  FROM TicketAssignments a JOIN Tickets t ON t.TicketID = a.TicketID
  LEFT JOIN (SELECT ts.TicketID, SUM(ts.Hours) AS Booked FROM Timesheets ts WHERE ts.UserID = UserID GROUP BY ts.TicketID) b
    ON b.TicketID = a.TicketID
  WHERE a.AssignedToUserID = UserID AND (IFNULL(TicketID, 0) = 0 OR a.TicketID = TicketID) ORDER BY a.TicketID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- One booked line (RecMode DeleteHour removes it). It books for EmployeeID (an employee's or a user's ID) when given,
-- else for the logged-in user, on a ticket assigned to that user and within its assigned hours. A line already in a
-- generated timesheet stays as it is. Count, Msg and Flag are text: the caller joins those of a list.
CREATE PROCEDURE SaveTimesheet(IN RecMode VARCHAR(20), IN TimesheetID BIGINT, IN CustomerID VARCHAR(50), IN TicketID BIGINT,
  IN `Date` DATETIME, IN Hours DECIMAL(6,2), IN Description VARCHAR(2000), IN Location INT, IN TSInternalStatusID INT,
  IN LoggedInUser VARCHAR(50), IN EmployeeID VARCHAR(50))
proc: BEGIN
  DECLARE vUser VARCHAR(50) DEFAULT COALESCE((SELECT u.UserID FROM Users u WHERE u.EmployeeID = EmployeeID LIMIT 1),
    NULLIF(EmployeeID, ''), LoggedInUser);
  DECLARE vMsg VARCHAR(200) DEFAULT NULL;
  SET TimesheetID = IFNULL(TimesheetID, 0);
  IF EXISTS (SELECT 1 FROM GenTimesheetDetails g WHERE g.TimesheetID = TimesheetID) THEN
    SET vMsg = 'The line is in a generated timesheet.';
  ELSEIF UPPER(IFNULL(RecMode, '')) LIKE 'DELETE%' THEN
    DELETE ts FROM Timesheets ts WHERE ts.TimesheetID = TimesheetID AND ts.UserID = vUser;
  ELSEIF NOT EXISTS (SELECT 1 FROM TicketAssignments a WHERE a.TicketID = TicketID AND a.AssignedToUserID = vUser) THEN
    SET vMsg = 'The ticket is not assigned to the user.';
  ELSEIF Hours <= 0 OR `Date` < '1900-01-01' THEN
    SET vMsg = 'A date and hours are required.';
  ELSEIF (SELECT IFNULL(SUM(ts.Hours), 0) FROM Timesheets ts WHERE ts.TicketID = TicketID AND ts.UserID = vUser
          AND ts.TimesheetID <> TimesheetID) + Hours
       > (SELECT a.AssignedHours + a.AdditionalHours FROM TicketAssignments a WHERE a.TicketID = TicketID AND a.AssignedToUserID = vUser) THEN
    SET vMsg = 'The hours exceed the hours assigned.';
  ELSE
    IF TimesheetID = 0 THEN
      INSERT INTO Timesheets (UserID, TicketID, TSDate, Hours, CreatedBy, CreatedDateTime)
      VALUES (vUser, TicketID, `Date`, Hours, LoggedInUser, NOW());
      SET TimesheetID = LAST_INSERT_ID();
    END IF;
    UPDATE Timesheets ts JOIN Tickets t ON t.TicketID = TicketID
    SET ts.TicketID = TicketID, ts.CustomerID = IFNULL(NULLIF(CustomerID, ''), t.CustomerID), ts.ProjectID = t.ProjectID,
      ts.TSDate = `Date`, ts.Hours = Hours, ts.Description = Description, ts.Location = Location,
      ts.TSInternalStatusID = TSInternalStatusID, ts.ModifiedBy = LoggedInUser, ts.ModifiedDateTime = NOW()
    WHERE ts.TimesheetID = TimesheetID AND ts.UserID = vUser;
  END IF;
  SELECT TimesheetID, CAST(IF(vMsg IS NULL, '1', '0') AS CHAR(1000)) AS Count, CAST(IFNULL(vMsg, '') AS CHAR(4000)) AS Msg,
         CAST('' AS CHAR(1000)) AS Flag;
  SELECT IF(vMsg IS NULL, 0, 1) AS Status, IFNULL(vMsg, 'Saved.') AS ErrMsg;
END //

CREATE PROCEDURE DeleteTimesheet(IN TSID BIGINT, IN LoggedInUser VARCHAR(50))
BEGIN
  DECLARE vRows INT;
  DELETE ts FROM Timesheets ts WHERE ts.TimesheetID = TSID
    AND NOT EXISTS (SELECT 1 FROM GenTimesheetDetails g WHERE g.TimesheetID = TSID);
  SET vRows = ROW_COUNT();
  SELECT TSID AS TimesheetID, IF(vRows > 0, 0, 1) AS Status,
         IF(vRows > 0, 'Deleted.', 'Unknown line, or the line is in a generated timesheet.') AS ErrMsg;
END //

-- Generated timesheets. The hours of a line are its client-approved hours once given, else its billable hours.
CREATE VIEW GenTimesheetHours AS
  SELECT g.GenTSID, ts.TSDate AS HoursDate, IFNULL(g.ApprovedHours, g.BillableHours) AS Hours
  FROM GenTimesheetDetails g JOIN Timesheets ts ON ts.TimesheetID = g.TimesheetID
  UNION ALL
  SELECT f.GenTSID, h.StartDate, IFNULL(f.ClientApprovedHours, f.BillableHours)
  FROM GenFixedHourDetails f JOIN GenTimesheets h ON h.GenTSID = f.GenTSID //

CREATE VIEW GenTimesheetList AS
  SELECT h.GenTSID, h.CustomerID, c.CompanyName AS CustomerName, h.ProjectID, p.ProjectName, h.StartDate, h.EndDate,
         h.CustomerAMCID, h.GenTSStatus, s.GenTSStatusName, h.GeneratedBy, h.GeneratedDateTime, h.SubmittedBy,
         h.SubmittedDateTime, h.ApprovedBy, h.ApprovedDateTime, h.InvoiceNo,
         (SELECT IFNULL(SUM(x.Hours), 0) FROM GenTimesheetHours x WHERE x.GenTSID = h.GenTSID) AS TotalHours
  FROM GenTimesheets h JOIN GenTSStatus s ON s.GenTSStatusID = h.GenTSStatus JOIN Customer c ON c.CustomerID = h.CustomerID
  LEFT JOIN Project p ON p.ProjectID = h.ProjectID //

-- Billable booked lines of the customer in the period that no other generated timesheet holds (TimesheetID is
-- the generated timesheet being edited, whose own lines are offered with their billable hours)
CREATE PROCEDURE GetTSHoursForGenTimesheetsNew(IN TimesheetID BIGINT, IN ProjectID VARCHAR(50), IN TicketID BIGINT,
  IN UserID VARCHAR(50), IN StartDate DATETIME, IN EndDate DATETIME, IN TimesheetFilterType VARCHAR(20),
  IN CustomerID VARCHAR(50))
BEGIN
  SELECT l.TimesheetID, l.`Date`, l.TicketID, l.ShortTitle, l.ProjectID, l.UserID, l.EmpName, l.Hours,
         IFNULL(l.BillableHours, l.Hours) AS BillableHours, l.Description AS `Desc`, l.GenTSID
  FROM TimesheetList l
  WHERE l.CustomerID = CustomerID AND IFNULL(l.IsBillable, 1) <> 0
    AND (l.GenTSID IS NULL OR l.GenTSID = IFNULL(TimesheetID, 0))
    AND (IFNULL(ProjectID, '') = '' OR l.ProjectID = ProjectID) AND (IFNULL(TicketID, 0) = 0 OR l.TicketID = TicketID)
    AND (StartDate IS NULL OR l.`Date` >= DATE(StartDate)) AND (EndDate IS NULL OR l.`Date` <= DATE(EndDate))
  ORDER BY l.`Date`, l.TimesheetID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Fixed-hour tickets of the customer raised in the period that no other generated timesheet holds
CREATE PROCEDURE GetFixedHoursForGenTimesheets(IN ProjectID VARCHAR(50), IN TicketID BIGINT, IN UserID VARCHAR(50),
  IN StartDate DATETIME, IN EndDate DATETIME, IN CustomerID VARCHAR(50), IN TimesheetFilterType VARCHAR(20),
  IN TimesheetID BIGINT)
BEGIN
  SELECT t.TicketID, t.ShortTitle, t.ProjectID, t.TicketDate, t.FixedHours, IFNULL(f.BillableHours, t.FixedHours) AS BillableHours,
         f.GenTSID
  FROM Tickets t LEFT JOIN GenFixedHourDetails f ON f.TicketID = t.TicketID
  WHERE t.CustomerID = CustomerID AND IFNULL(t.FixedHours, 0) > 0 AND (f.GenTSID IS NULL OR f.GenTSID = IFNULL(TimesheetID, 0))
    AND (IFNULL(ProjectID, '') = '' OR t.ProjectID = ProjectID) AND (IFNULL(TicketID, 0) = 0 OR t.TicketID = TicketID)
    AND (StartDate IS NULL OR DATE(t.TicketDate) >= DATE(StartDate)) AND (EndDate IS NULL OR DATE(t.TicketDate) <= DATE(EndDate))
  ORDER BY t.TicketID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Hours booked in the period on the customer's non-billable tickets
CREATE PROCEDURE GetNBHoursForGenTimesheets(IN ProjectID VARCHAR(50), IN TicketID BIGINT, IN UserID VARCHAR(50),
  IN StartDate DATETIME, IN EndDate DATETIME, IN CustomerID VARCHAR(50))
BEGIN
  SELECT l.TimesheetID, l.`Date`, l.TicketID, l.ShortTitle, l.ProjectID, l.UserID, l.EmpName, l.Hours, l.Description
  FROM TimesheetList l
  WHERE l.CustomerID = CustomerID AND l.IsBillable = 0
    AND (IFNULL(ProjectID, '') = '' OR l.ProjectID = ProjectID) AND (IFNULL(TicketID, 0) = 0 OR l.TicketID = TicketID)
    AND (StartDate IS NULL OR l.`Date` >= DATE(StartDate)) AND (EndDate IS NULL OR l.`Date` <= DATE(EndDate))
  ORDER BY l.`Date`, l.TimesheetID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- The customer's active AMC: hours bought, used by approved generated timesheets before the period, in the period
-- (in generated timesheet GenTSID when given), and the balance
CREATE PROCEDURE GetAMCSummary(IN CustomerID VARCHAR(50), IN UserID VARCHAR(50), IN StartDate DATETIME, IN EndDate DATETIME,
  IN ProjectID VARCHAR(50), IN GenTSID INT)
BEGIN
  SELECT a.CustAMCID, a.CustomerID, a.ProjectID, a.AMCStartDate, a.AMCEndDate, a.PurchaseHours + a.CarryFwdHours AS PurchasedHours,
         IFNULL(u.UsedBefore, 0) AS UsedBeforeHours, IFNULL(u.UsedInPeriod, 0) AS PeriodHours,
         a.PurchaseHours + a.CarryFwdHours - IFNULL(u.UsedBefore, 0) - IFNULL(u.UsedInPeriod, 0) AS BalanceHours
  FROM AMCList a LEFT JOIN (
    SELECT h.CustomerAMCID,
           SUM(IF(h.GenTSStatus = 4 AND x.HoursDate < IFNULL(DATE(StartDate), '1000-01-01'), x.Hours, 0)) AS UsedBefore,
           SUM(IF(IFNULL(GenTSID, 0) <> 0, IF(h.GenTSID = GenTSID, x.Hours, 0),
                  IF(h.GenTSStatus = 4 AND x.HoursDate BETWEEN IFNULL(DATE(StartDate), '1000-01-01') AND IFNULL(DATE(EndDate), '9999-12-31'), x.Hours, 0))) AS UsedInPeriod
    FROM GenTimesheets h JOIN GenTimesheetHours x ON x.GenTSID = h.GenTSID GROUP BY h.CustomerAMCID) u ON u.CustomerAMCID = a.CustAMCID
  WHERE a.IsActive = 1 AND a.CustomerID = CustomerID AND (IFNULL(ProjectID, '') = '' OR a.ProjectID = ProjectID);
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- The header of a generated timesheet, inserted when GenTSID is 0 (under the customer's active AMC when none is
-- given) or updated while saved. Count is 1 when saved; NewGenTSID is its ID.
CREATE PROCEDURE SaveGenTimesheets(IN RecMode VARCHAR(20), IN GenTSID BIGINT, IN CustomerID VARCHAR(50), IN ProjectID VARCHAR(50),
  IN StartDate DATETIME, IN EndDate DATETIME, IN LoggedInUser VARCHAR(50), IN CustomerAMCID INT)
proc: BEGIN
  IF NOT EXISTS (SELECT 1 FROM Customer c WHERE c.CustomerID = CustomerID) OR StartDate < '1900-01-01' OR EndDate < StartDate THEN
    SELECT 0 AS Count, IFNULL(GenTSID, 0) AS NewGenTSID; SELECT 1 AS Status, 'A customer and a period are required.' AS ErrMsg;
    LEAVE proc;
  END IF;
  IF IFNULL(GenTSID, 0) = 0 THEN
    INSERT INTO GenTimesheets (CustomerID, GeneratedBy, GeneratedDateTime) VALUES (CustomerID, LoggedInUser, NOW());
    SET GenTSID = LAST_INSERT_ID();
  ELSEIF NOT EXISTS (SELECT 1 FROM GenTimesheets h WHERE h.GenTSID = GenTSID AND h.GenTSStatus = 1) THEN
    SELECT 0 AS Count, GenTSID AS NewGenTSID; SELECT 1 AS Status, 'Only a saved timesheet can be changed.' AS ErrMsg;
    LEAVE proc;
  END IF;
  UPDATE GenTimesheets h SET h.CustomerID = CustomerID, h.ProjectID = NULLIF(ProjectID, ''), h.StartDate = StartDate,
    h.EndDate = EndDate, h.CustomerAMCID = IFNULL(CustomerAMCID, (SELECT a.CustAMCID FROM CustomerAMC a
      WHERE a.CustomerID = CustomerID AND a.IsActive = 1 AND (IFNULL(ProjectID, '') = '' OR a.ProjectID = ProjectID) LIMIT 1)),
    h.ModifiedBy = LoggedInUser, h.ModifiedDateTime = NOW()
  WHERE h.GenTSID = GenTSID;
  SELECT 1 AS Count, GenTSID AS NewGenTSID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteGenTSHourDetails(IN GenTSID BIGINT)
  DELETE g FROM GenTimesheetDetails g WHERE g.GenTSID = GenTSID //

CREATE PROCEDURE DeleteGenFixedHourDetails(IN GenTSID BIGINT)
  DELETE f FROM GenFixedHourDetails f WHERE f.GenTSID = GenTSID //

-- Detail lines. A line or ticket another generated timesheet holds is refused. Count, Msg and Flag are text.
CREATE PROCEDURE SaveGenTimesheetDetails(IN GenTSID BIGINT, IN TimesheetID BIGINT, IN BillableHours DECIMAL(6,2),
  IN `Desc` VARCHAR(2000))
BEGIN
  INSERT IGNORE INTO GenTimesheetDetails (GenTSID, TimesheetID, BillableHours, Description)
  SELECT GenTSID, ts.TimesheetID, BillableHours, `Desc` FROM Timesheets ts WHERE ts.TimesheetID = TimesheetID;
  SELECT CAST(ROW_COUNT() AS CHAR(1000)) AS Count, CAST('' AS CHAR(4000)) AS Msg, CAST('' AS CHAR(1000)) AS Flag;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SaveGenFixedHoursDetails(IN GenTSID BIGINT, IN TicketID BIGINT, IN BillableHours DECIMAL(6,2))
BEGIN
  INSERT IGNORE INTO GenFixedHourDetails (GenTSID, TicketID, BillableHours)
  SELECT GenTSID, t.TicketID, BillableHours FROM Tickets t WHERE t.TicketID = TicketID;
  SELECT CAST(ROW_COUNT() AS CHAR(1000)) AS Count, CAST('' AS CHAR(4000)) AS Msg, CAST('' AS CHAR(1000)) AS Flag;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE GetSavedTimesheets(IN GenTSID BIGINT, IN ProjectID VARCHAR(50), IN UserID VARCHAR(50),
  IN TimesheetFilterType INT)
BEGIN
  SELECT * FROM GenTimesheetList l WHERE (IFNULL(GenTSID, 0) = 0 OR l.GenTSID = GenTSID)
    AND (IFNULL(ProjectID, '') = '' OR l.ProjectID = ProjectID)
    AND (IFNULL(TimesheetFilterType, 0) = 0 OR l.GenTSStatus = TimesheetFilterType)
  ORDER BY l.GenTSID DESC;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- The header, its booked lines and its fixed-hour tickets
CREATE PROCEDURE GetGenTSDataByID(IN GenTSID INT)
BEGIN
  SELECT * FROM GenTimesheetList l WHERE l.GenTSID = GenTSID;
  SELECT g.GenTSID, g.TimesheetID, l.`Date`, l.TicketID, l.ShortTitle, l.UserID, l.EmpName, l.Hours, g.BillableHours,
         g.Description AS `Desc`, g.ApprovedHours
  FROM GenTimesheetDetails g JOIN TimesheetList l ON l.TimesheetID = g.TimesheetID WHERE g.GenTSID = GenTSID
  ORDER BY l.`Date`, g.TimesheetID;
  SELECT f.GenTSID, f.TicketID, t.ShortTitle, t.FixedHours, f.BillableHours, f.ClientApprovedHours
  FROM GenFixedHourDetails f JOIN Tickets t ON t.TicketID = f.TicketID WHERE f.GenTSID = GenTSID ORDER BY f.TicketID;
END //

CREATE PROCEDURE SubmitGenTimesheets(IN RecMode VARCHAR(20), IN GenTSID BIGINT, IN CustomerID VARCHAR(50),
  IN LoggedInUser VARCHAR(50), IN GenTimesheetIDs TEXT, IN GenFixedHourTicketIDs TEXT)
BEGIN
  DECLARE vRows INT;
  UPDATE GenTimesheets h SET h.GenTSStatus = 2, h.SubmittedBy = LoggedInUser, h.SubmittedDateTime = NOW()
  WHERE h.GenTSID = GenTSID AND h.GenTSStatus = 1;
  SET vRows = ROW_COUNT();
  SELECT GenTSID;
  SELECT IF(vRows > 0, 0, 1) AS Status, IF(vRows > 0, 'Submitted.', 'Only a saved timesheet can be submitted.') AS ErrMsg;
END //

-- The client's approved hours on a submitted timesheet: it then awaits approval.
CREATE PROCEDURE SavePendingTimesheets(IN RecMode VARCHAR(20), IN GenTSID BIGINT, IN CustomerID VARCHAR(50),
  IN ProjectID VARCHAR(50), IN StartDate DATETIME, IN EndDate DATETIME, IN LoggedInUser VARCHAR(50))
proc: BEGIN
  IF NOT EXISTS (SELECT 1 FROM GenTimesheets h WHERE h.GenTSID = GenTSID AND h.GenTSStatus IN (2, 3)) THEN
    SELECT 0 AS Count, IFNULL(GenTSID, 0) AS NewGenTSID; SELECT 1 AS Status, 'Only a submitted timesheet can await approval.' AS ErrMsg;
    LEAVE proc;
  END IF;
  UPDATE GenTimesheets h SET h.GenTSStatus = 3, h.ModifiedBy = LoggedInUser, h.ModifiedDateTime = NOW() WHERE h.GenTSID = GenTSID;
  SELECT 1 AS Count, GenTSID AS NewGenTSID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE SavePendingTimesheetDetails(IN GenTSID BIGINT, IN TimesheetID BIGINT, IN BillableHours DECIMAL(6,2),
  IN ApprovedHours DECIMAL(6,2))
BEGIN
  INSERT IGNORE INTO GenTimesheetDetails (GenTSID, TimesheetID, BillableHours, Description, ApprovedHours)
  SELECT GenTSID, ts.TimesheetID, BillableHours, ts.Description, ApprovedHours FROM Timesheets ts WHERE ts.TimesheetID = TimesheetID;
  SELECT CAST(ROW_COUNT() AS CHAR(1000)) AS Count, CAST('' AS CHAR(4000)) AS Msg, CAST('' AS CHAR(1000)) AS Flag;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SavePendingFixedHoursDetails(IN GenTSID BIGINT, IN TicketID BIGINT, IN BillableHours DECIMAL(6,2),
  IN ClientApprovedHours DECIMAL(6,2))
BEGIN
  INSERT IGNORE INTO GenFixedHourDetails (GenTSID, TicketID, BillableHours, ClientApprovedHours)
  SELECT GenTSID, t.TicketID, BillableHours, ClientApprovedHours FROM Tickets t WHERE t.TicketID = TicketID;
  UPDATE Tickets t SET t.ClientApprovedHours = ClientApprovedHours WHERE t.TicketID = TicketID;
  SELECT CAST(ROW_COUNT() AS CHAR(1000)) AS Count, CAST('' AS CHAR(4000)) AS Msg, CAST('' AS CHAR(1000)) AS Flag;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Approval: its hours count against its AMC from then on.
CREATE PROCEDURE ApproveGenTimesheets(IN RecMode VARCHAR(20), IN GenTSID BIGINT, IN CustomerID VARCHAR(50),
  IN LoggedInUser VARCHAR(50), IN GenTimesheetIDs TEXT, IN GenFixedHourTicketIDs TEXT)
proc: BEGIN
  DECLARE vAMC INT DEFAULT (SELECT h.CustomerAMCID FROM GenTimesheets h WHERE h.GenTSID = GenTSID);
  IF NOT EXISTS (SELECT 1 FROM GenTimesheets h WHERE h.GenTSID = GenTSID AND h.GenTSStatus IN (2, 3)) THEN
    SELECT GenTSID; SELECT 1 AS Status, 'Only a submitted timesheet can be approved.' AS ErrMsg; LEAVE proc;
  END IF;
  UPDATE GenTimesheets h SET h.GenTSStatus = 4, h.ApprovedBy = LoggedInUser, h.ApprovedDateTime = NOW() WHERE h.GenTSID = GenTSID;
  CALL UpdateAMCConsumedHours(vAMC);
  SELECT GenTSID;
  SELECT 0 AS Status, 'Approved.' AS ErrMsg;
END //

CREATE PROCEDURE SaveAppTSInvoiceNo(IN GenTSID BIGINT, IN InvoiceNo VARCHAR(50), IN LoggedInUserID VARCHAR(50))
BEGIN
  DECLARE vRows INT;
  UPDATE GenTimesheets h SET h.InvoiceNo = InvoiceNo, h.ModifiedBy = LoggedInUserID, h.ModifiedDateTime = NOW()
  WHERE h.GenTSID = GenTSID AND h.GenTSStatus = 4;
  SET vRows = ROW_COUNT();
  SELECT GenTSID, InvoiceNo;
  SELECT IF(vRows > 0, 0, 1) AS Status, IF(vRows > 0, 'Saved.', 'Only an approved timesheet takes an invoice number.') AS ErrMsg;
END //

CREATE PROCEDURE GetActiveAMCByCustomerID(IN CustomerAMCID INT, IN CustomerID VARCHAR(50), IN LoggedInUserID VARCHAR(50))
BEGIN
  SELECT * FROM AMCList a WHERE a.IsActive = 1 AND (IFNULL(CustomerAMCID, 0) = 0 OR a.CustAMCID = CustomerAMCID)
    AND (IFNULL(CustomerID, '') = '' OR a.CustomerID = CustomerID) ORDER BY a.CustAMCID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE GetActiveAMCByProjectID(IN CustomerAMCID INT, IN ProjectID VARCHAR(50), IN LoggedInUserID VARCHAR(50))
BEGIN
  SELECT * FROM AMCList a WHERE a.IsActive = 1 AND (IFNULL(CustomerAMCID, 0) = 0 OR a.CustAMCID = CustomerAMCID)
    AND a.ProjectID = ProjectID ORDER BY a.CustAMCID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

DELIMITER ;

-- Holidays, attendance, birthdays and outdoor entries
DELIMITER //

CREATE VIEW HolidayList AS
  SELECT h.DayID, h.HolidayWeekendDate, h.DayType, h.DayComment, h.WorkingHours, DAYNAME(h.HolidayWeekendDate) AS WeekDayName,
         YEAR(h.HolidayWeekendDate) AS Year
  FROM Holidays h //

CREATE PROCEDURE GetHolidays(IN DayID INT, IN Year INT)
BEGIN
  SELECT * FROM HolidayList h WHERE (IFNULL(DayID, 0) = 0 OR h.DayID = DayID) AND (IFNULL(Year, 0) = 0 OR h.Year = Year)
  ORDER BY h.HolidayWeekendDate;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE GetAllHolidays()
BEGIN
  SELECT * FROM HolidayList h ORDER BY h.HolidayWeekendDate;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Inserts when DayID is 0, else updates (RecMode DeleteHoliday deletes); one row per date.
CREATE PROCEDURE SaveHoliday(IN RecMode VARCHAR(20), IN DayID INT, IN HolidayWeekendDate DATETIME, IN DayComment VARCHAR(500),
  IN WorkingHours INT, IN DayType INT)
proc: BEGIN
  IF UPPER(IFNULL(RecMode, '')) LIKE 'DELETE%' THEN
    DELETE h FROM Holidays h WHERE h.DayID = DayID;
  ELSEIF HolidayWeekendDate < '1900-01-01'
      OR EXISTS (SELECT 1 FROM Holidays h WHERE h.HolidayWeekendDate = DATE(HolidayWeekendDate) AND h.DayID <> IFNULL(DayID, 0)) THEN
    SELECT DayID; SELECT 1 AS Status, 'A date that has no entry yet is required.' AS ErrMsg; LEAVE proc;
  ELSEIF IFNULL(DayID, 0) = 0 THEN
    INSERT INTO Holidays (HolidayWeekendDate, DayType, DayComment, WorkingHours) VALUES (HolidayWeekendDate, DayType, DayComment, WorkingHours);
    SET DayID = LAST_INSERT_ID();
  ELSE
    UPDATE Holidays h SET h.HolidayWeekendDate = HolidayWeekendDate, h.DayType = DayType, h.DayComment = DayComment,
      h.WorkingHours = WorkingHours
    WHERE h.DayID = DayID;
  END IF;
  SELECT DayID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteHoliday(IN DayID INT)
BEGIN
  DELETE h FROM Holidays h WHERE h.DayID = DayID;
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Status, IF(ROW_COUNT() > 0, 'Deleted.', 'Day not found.') AS ErrMsg;
END //

-- An employee's attendance (UserID is its employee ID, or its user's ID) through its card number
CREATE VIEW AttendanceList AS
  SELECT e.EmployeeID, u.UserID, a.MachineID, a.AttendanceDate, a.InTime, a.OutTime,
         ROUND(TIMESTAMPDIFF(MINUTE, a.InTime, a.OutTime) / 60, 2) AS WorkHours
  FROM Attendance a JOIN Employee e ON e.MachineId = a.MachineID LEFT JOIN Users u ON u.EmployeeID = e.EmployeeID //

CREATE PROCEDURE GetAllMyAttendance(IN UserID VARCHAR(50))
BEGIN
  SELECT * FROM AttendanceList a WHERE UserID IN (a.EmployeeID, a.UserID) ORDER BY a.AttendanceDate DESC;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- The dashboard's: the last seven days
CREATE PROCEDURE GetDBMyAttendance(IN UserID VARCHAR(50))
BEGIN
  SELECT * FROM AttendanceList a WHERE UserID IN (a.EmployeeID, a.UserID) AND a.AttendanceDate > CURDATE() - INTERVAL 7 DAY
  ORDER BY a.AttendanceDate DESC;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Active employees whose birthday falls in the month (in the coming 30 days when Month is 0)
CREATE PROCEDURE GetBirthdays(IN Month INT)
BEGIN
  SELECT e.EmployeeID, CONCAT_WS(' ', e.FirstName, e.LastName) AS EmpName, e.BirthDate, d.NextBirthday FROM Employee e
  JOIN (SELECT x.EmployeeID, x.BirthDate + INTERVAL (YEAR(CURDATE()) - YEAR(x.BirthDate)
          + (x.BirthDate + INTERVAL (YEAR(CURDATE()) - YEAR(x.BirthDate)) YEAR < CURDATE())) YEAR AS NextBirthday
        FROM Employee x WHERE x.BirthDate IS NOT NULL) d ON d.EmployeeID = e.EmployeeID
  WHERE e.IsActive = 1 AND IF(IFNULL(Month, 0) = 0, d.NextBirthday < CURDATE() + INTERVAL 30 DAY, MONTH(e.BirthDate) = Month)
  ORDER BY IF(IFNULL(Month, 0) = 0, d.NextBirthday, DAY(e.BirthDate)), EmpName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE GetMyOutdoorEntries(IN EmployeeID VARCHAR(50))
BEGIN
  SELECT o.EmployeeID, o.ODDate, o.InTime, o.OutTime, o.ProjectID, p.ProjectName, o.Remarks
  FROM OutdoorEntries o LEFT JOIN Project p ON p.ProjectID = o.ProjectID WHERE o.EmployeeID = EmployeeID
  ORDER BY o.ODDate, o.InTime;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- An entry is keyed by employee, date and in-time; RecMode Insert, Update or Delete. An out-time left out is not given.
CREATE PROCEDURE SaveOutdoorEntry(IN RecMode VARCHAR(20), IN EmployeeID VARCHAR(50), IN ODDate DATETIME, IN InTime DATETIME,
  IN OutTime DATETIME, IN ProjectID VARCHAR(50), IN Remarks VARCHAR(1000), IN LoggedInUserID VARCHAR(50))
proc: BEGIN
  DECLARE vExists INT DEFAULT (SELECT COUNT(*) FROM OutdoorEntries o WHERE o.EmployeeID = EmployeeID
    AND o.ODDate = DATE(ODDate) AND o.InTime = InTime);
  SET OutTime = IF(OutTime < '1900-01-01', NULL, OutTime);
  IF NOT EXISTS (SELECT 1 FROM Employee e WHERE e.EmployeeID = EmployeeID) OR ODDate < '1900-01-01' OR InTime < '1900-01-01' THEN
    SELECT EmployeeID; SELECT 1 AS Status, 'An employee, a date and an in-time are required.' AS ErrMsg; LEAVE proc;
  END IF;
  IF UPPER(IFNULL(RecMode, '')) LIKE 'DELETE%' THEN
    DELETE o FROM OutdoorEntries o WHERE o.EmployeeID = EmployeeID AND o.ODDate = DATE(ODDate) AND o.InTime = InTime;
  ELSEIF UPPER(IFNULL(RecMode, '')) LIKE 'INSERT%' THEN
    IF vExists > 0 THEN
      SELECT EmployeeID; SELECT 2 AS Status, 'The entry exists already.' AS ErrMsg; LEAVE proc;
    END IF;
    INSERT INTO OutdoorEntries (EmployeeID, ODDate, InTime, OutTime, ProjectID, Remarks, CreatedBy, CreatedDateTime)
    VALUES (EmployeeID, ODDate, InTime, OutTime, ProjectID, Remarks, LoggedInUserID, NOW());
  ELSEIF vExists = 0 THEN
    SELECT EmployeeID; SELECT 3 AS Status, 'Entry not found.' AS ErrMsg; LEAVE proc;
  ELSE
    UPDATE OutdoorEntries o SET o.OutTime = OutTime, o.ProjectID = ProjectID, o.Remarks = Remarks,
      o.ModifiedBy = LoggedInUserID, o.ModifiedDateTime = NOW()
    WHERE o.EmployeeID = EmployeeID AND o.ODDate = DATE(ODDate) AND o.InTime = InTime;
  END IF;
  SELECT EmployeeID, DATE(ODDate) AS ODDate, InTime;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteOutdoorEntry(IN EmployeeID VARCHAR(50), IN ODDate DATETIME, IN InTime DATETIME)
BEGIN
  DELETE o FROM OutdoorEntries o WHERE o.EmployeeID = EmployeeID AND o.ODDate = DATE(ODDate) AND o.InTime = InTime;
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Status, IF(ROW_COUNT() > 0, 'Deleted.', 'Entry not found.') AS ErrMsg;
END //

DELIMITER ;
