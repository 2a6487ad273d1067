-- Procedures of Tickets.svc: the ticket life cycle, lookups, files, assignments, updates, resolutions and the
-- addresses of the ticket notices (this project sends no mail).
DELIMITER //

CREATE VIEW TicketList AS
  SELECT t.TicketID, t.TicketDate, t.ProjectID, p.ProjectName, t.CustomerID, c.CompanyName AS CustomerName, t.TicketTypeID,
         tt.TicketType, t.PriorityID, pr.Priority, t.ModuleID, m.ModuleName, t.SubModuleID, sm.SubModuleName,
         t.ProductID, pd.ProductName, t.TicketSubType, t.Description, t.ShortTitle, t.ReportedBy, t.ApprovedBy,
         t.NoOfRelease, t.IsBillable, t.BillingType, t.BillingSubType, t.EstimatedHours, t.FixedHours, t.BillableHours,
         t.ClientApprovedHours, t.TicketAssignDateTime, t.TicketResolvedDateTime, t.TicketClosedDateTime,
         t.TicketStatusID, ts.TicketStatusName, t.IsClosedForTS AS ClosedForTS, t.CreatedBy, t.CreatedDateTime
  FROM Tickets t JOIN TicketStatus ts ON ts.TicketStatusID = t.TicketStatusID
  LEFT JOIN Project p ON p.ProjectID = t.ProjectID LEFT JOIN Customer c ON c.CustomerID = t.CustomerID
  LEFT JOIN TicketTypes tt ON tt.TicketTypeID = t.TicketTypeID LEFT JOIN Priorities pr ON pr.PriorityID = t.PriorityID
  LEFT JOIN Module m ON m.ModuleID = t.ModuleID LEFT JOIN SubModule sm ON sm.SubModuleID = t.SubModuleID
  LEFT JOIN Product pd ON pd.ProductID = t.ProductID //

-- The tickets a user sees: a customer contact those of its customer; an employee those of the projects on whose
-- team it stands and those assigned to it.
CREATE VIEW UserTickets AS
  SELECT u.UserID, t.TicketID FROM Users u JOIN CustomerContact cc ON cc.CustomerContactID = u.CustomerContactID
  JOIN Tickets t ON t.CustomerID = cc.CustomerID
  UNION
  SELECT u.UserID, t.TicketID FROM Users u JOIN BillingHourRatio b ON b.EmployeeID = u.EmployeeID
  JOIN Tickets t ON t.ProjectID = b.ProjectID
  UNION
  SELECT a.AssignedToUserID, a.TicketID FROM TicketAssignments a //

CREATE PROCEDURE AddTicketUpdate(IN pTicketID BIGINT, IN pUserID VARCHAR(50), IN pComments TEXT, IN pReason TEXT,
  IN pAssignUserID VARCHAR(50))
  INSERT INTO TicketUpdates (TicketID, TicketStatusID, UpdatedByUserID, UpdateDateTime, ReasonForReopen, AssignUserID, Comments)
  SELECT t.TicketID, t.TicketStatusID, pUserID, NOW(), pReason, pAssignUserID, pComments FROM Tickets t
  WHERE t.TicketID = pTicketID //

CREATE PROCEDURE GetTickets(IN TicketID BIGINT)
BEGIN
  SELECT * FROM TicketList t WHERE IFNULL(TicketID, 0) = 0 OR t.TicketID = TicketID ORDER BY t.TicketID DESC;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- TicketFilterType: NEW (status New), OPEN (neither resolved nor closed), RESOLVED, CLOSED; NULL means all.
CREATE PROCEDURE GetTicketsByUserID(IN TicketID BIGINT, IN UserID VARCHAR(50), IN TicketFilterType VARCHAR(20),
  IN ProjectID VARCHAR(50))
BEGIN
  SELECT t.* FROM TicketList t JOIN UserTickets v ON v.TicketID = t.TicketID AND v.UserID = UserID
  WHERE (IFNULL(TicketID, 0) = 0 OR t.TicketID = TicketID) AND (IFNULL(ProjectID, '') = '' OR t.ProjectID = ProjectID)
    AND CASE UPPER(IFNULL(TicketFilterType, '')) WHEN 'NEW' THEN t.TicketStatusID = 1
          WHEN 'OPEN' THEN t.TicketStatusID NOT IN (3, 4) WHEN 'RESOLVED' THEN t.TicketStatusID = 3
          WHEN 'CLOSED' THEN t.TicketStatusID = 4 ELSE TRUE END
  ORDER BY t.TicketID DESC;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Tickets assigned to the user that are neither closed nor closed for booking
CREATE PROCEDURE GetTicketListForTSBookingByUserID(IN TicketID BIGINT, IN UserID VARCHAR(50), IN CustomerID VARCHAR(50))
BEGIN
  SELECT t.TicketID, t.ShortTitle, t.ProjectID, t.ProjectName, t.CustomerID, t.CustomerName, t.TicketStatusName
  FROM TicketList t JOIN TicketAssignments a ON a.TicketID = t.TicketID AND a.AssignedToUserID = UserID
  WHERE t.TicketStatusID <> 4 AND IFNULL(t.ClosedForTS, 0) = 0 AND (IFNULL(TicketID, 0) = 0 OR t.TicketID = TicketID)
    AND (IFNULL(CustomerID, '') = '' OR t.CustomerID = CustomerID)
  ORDER BY t.TicketID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Inserts when TicketID is 0 (status New unless given), else updates; attaches the files listed in TicketFileIDs.
CREATE PROCEDURE SaveTicket(IN RecMode VARCHAR(20), IN TicketID BIGINT, IN CustomerID VARCHAR(50), IN ProjectID VARCHAR(50),
  IN TypeID INT, IN SubType VARCHAR(100), IN PriorityID INT, IN ModuleID INT, IN SubModuleID INT, IN Description LONGTEXT,
  IN ShortTitle VARCHAR(500), IN ReportedBy VARCHAR(100), IN ApprovedBy VARCHAR(100), IN TicketDate DATETIME,
  IN LoggedInUser VARCHAR(50), IN TicketFileIDs TEXT, IN IsBillable INT, IN BillingType VARCHAR(50),
  IN BillingSubType VARCHAR(50), IN EstimatedHours DECIMAL(10,2), IN FixedHours DECIMAL(10,2), IN TicketStatusID INT,
  IN IsClosedForTS INT, IN ProductID INT)
proc: BEGIN
  DECLARE vNew INT DEFAULT IFNULL(TicketID, 0) = 0;
  IF NOT EXISTS (SELECT 1 FROM Project p WHERE p.ProjectID = ProjectID) THEN
    SELECT TicketID; SELECT 1 AS Status, 'Unknown project.' AS ErrMsg; LEAVE proc;
  END IF;
  IF vNew THEN
    INSERT INTO Tickets (TicketStatusID, CreatedBy, CreatedDateTime) VALUES (IFNULL(NULLIF(TicketStatusID, 0), 1), LoggedInUser, NOW());
    SET TicketID = LAST_INSERT_ID();
  ELSEIF NOT EXISTS (SELECT 1 FROM Tickets t WHERE t.TicketID = TicketID) THEN
    SELECT TicketID; SELECT 3 AS Status, 'Ticket not found.' AS ErrMsg; LEAVE proc;
  END IF;
  UPDATE Tickets t JOIN Project p ON p.ProjectID = ProjectID
  SET t.CustomerID = IFNULL(NULLIF(CustomerID, ''), p.CustomerID), t.ProjectID = ProjectID, t.TicketTypeID = TypeID,
    t.TicketSubType = SubType, t.PriorityID = PriorityID, t.ModuleID = ModuleID, t.SubModuleID = SubModuleID,
    t.Description = Description, t.ShortTitle = ShortTitle, t.ReportedBy = ReportedBy, t.ApprovedBy = ApprovedBy,
    t.TicketDate = IF(TicketDate < '1900-01-01', IFNULL(t.TicketDate, NOW()), TicketDate), t.IsBillable = IsBillable,
    t.BillingType = BillingType, t.BillingSubType = BillingSubType, t.EstimatedHours = EstimatedHours,
    t.FixedHours = FixedHours, t.TicketStatusID = IFNULL(NULLIF(TicketStatusID, 0), t.TicketStatusID),
    t.IsClosedForTS = IsClosedForTS, t.ProductID = IFNULL(ProductID, p.ProductID), t.ModifiedBy = LoggedInUser,
    t.ModifiedDateTime = NOW()
  WHERE t.TicketID = TicketID;
  UPDATE TicketFiles f SET f.TicketID = TicketID WHERE FIND_IN_SET(f.TicketFileID, REPLACE(IFNULL(TicketFileIDs, ''), ' ', '')) > 0;
  CALL AddTicketUpdate(TicketID, LoggedInUser, IF(vNew, 'Ticket raised.', 'Ticket updated.'), NULL, NULL);
  SELECT TicketID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE CloseTicket(IN TicketID BIGINT, IN LoggedInUserID VARCHAR(50))
BEGIN
  DECLARE vRows INT;
  UPDATE Tickets t SET t.TicketStatusID = 4, t.TicketClosedDateTime = NOW(), t.ModifiedBy = LoggedInUserID,
    t.ModifiedDateTime = NOW()
  WHERE t.TicketID = TicketID AND t.TicketStatusID <> 4;
  SET vRows = ROW_COUNT();
  IF vRows > 0 THEN CALL AddTicketUpdate(TicketID, LoggedInUserID, 'Ticket closed.', NULL, NULL); END IF;
  SELECT TicketID, IF(vRows > 0, 0, 1) AS Status, IF(vRows > 0, 'Closed.', 'The ticket is closed already or unknown.') AS ErrMsg;
END //

CREATE PROCEDURE ReopenTicket(IN TicketID BIGINT, IN ReasonForReopen TEXT, IN LoggedInUserID VARCHAR(50))
BEGIN
  DECLARE vRows INT;
  UPDATE Tickets t SET t.TicketStatusID = 5, t.TicketClosedDateTime = NULL, t.ModifiedBy = LoggedInUserID,
    t.ModifiedDateTime = NOW()
  WHERE t.TicketID = TicketID AND t.TicketStatusID IN (3, 4);
  SET vRows = ROW_COUNT();
  IF vRows > 0 THEN CALL AddTicketUpdate(TicketID, LoggedInUserID, 'Ticket reopened.', ReasonForReopen, NULL); END IF;
  SELECT TicketID, IF(vRows > 0, 0, 1) AS Status,
         IF(vRows > 0, 'Reopened.', 'Only a resolved or closed ticket can be reopened.') AS ErrMsg;
END //

-- The ticket's one resolution, inserted or updated; the ticket becomes Resolved (now, when no time is given).
CREATE PROCEDURE ResolveTicket(IN RecMode VARCHAR(30), IN TicketID BIGINT, IN Solution LONGTEXT,
  IN ReleaseDeploymentSteps LONGTEXT, IN LoggedInUser VARCHAR(50), IN TicketFileIDs TEXT, IN TicketResolvedDateTime DATETIME)
proc: BEGIN
  DECLARE vWhen DATETIME DEFAULT IF(TicketResolvedDateTime < '1900-01-01', NULL, TicketResolvedDateTime);
  IF NOT EXISTS (SELECT 1 FROM Tickets t WHERE t.TicketID = TicketID AND t.TicketStatusID NOT IN (4)) THEN
    SELECT TicketID; SELECT 1 AS Status, 'Unknown or closed ticket.' AS ErrMsg; LEAVE proc;
  END IF;
  SET vWhen = IFNULL(vWhen, NOW());
  INSERT INTO TicketResolutions (TicketID, ResolvedBy, ResolvedDate, Solution, ReleaseDeploymentSteps)
  VALUES (TicketID, LoggedInUser, vWhen, Solution, ReleaseDeploymentSteps)
  ON DUPLICATE KEY UPDATE ResolvedBy = VALUES(ResolvedBy), ResolvedDate = VALUES(ResolvedDate), Solution = VALUES(Solution),
    ReleaseDeploymentSteps = VALUES(ReleaseDeploymentSteps);
  UPDATE Tickets t SET t.TicketStatusID = 3, t.TicketResolvedDateTime = vWhen, t.ModifiedBy = LoggedInUser,
    t.ModifiedDateTime = NOW()
  WHERE t.TicketID = TicketID;
  UPDATE TicketFiles f JOIN TicketResolutions r ON r.TicketID = TicketID
  SET f.TicketID = TicketID, f.TicketResolutionID = r.TicketResolutionID
  WHERE FIND_IN_SET(f.TicketFileID, REPLACE(IFNULL(TicketFileIDs, ''), ' ', '')) > 0;
  CALL AddTicketUpdate(TicketID, LoggedInUser, 'Ticket resolved.', NULL, NULL);
  SELECT r.TicketResolutionID, r.TicketID FROM TicketResolutions r WHERE r.TicketID = TicketID;
  SELECT 0 AS Status, 'Resolved.' AS ErrMsg;
END //

CREATE PROCEDURE GetTicketResolutions(IN TicketID BIGINT, IN LoggedInUserID VARCHAR(50))
BEGIN
  SELECT r.TicketResolutionID, r.TicketID, t.ProjectID, t.CustomerID, r.ResolvedBy, r.ResolvedDate, r.Solution,
         r.ReleaseDeploymentSteps AS RelDeploymentSteps, t.TicketStatusID
  FROM TicketResolutions r JOIN Tickets t ON t.TicketID = r.TicketID WHERE r.TicketID = TicketID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- A comment on the resolution; a status other than 0 moves the ticket to it.
CREATE PROCEDURE SaveResolutionComments(IN TicketID BIGINT, IN Comments TEXT, IN LoggedInUserID VARCHAR(50),
  IN TicketStatusID INT)
proc: BEGIN
  IF NOT EXISTS (SELECT 1 FROM Tickets t WHERE t.TicketID = TicketID) THEN
    SELECT TicketID, 1 AS Status, 'Ticket not found.' AS ErrMsg; LEAVE proc;
  END IF;
  UPDATE Tickets t SET t.TicketStatusID = TicketStatusID, t.ModifiedBy = LoggedInUserID, t.ModifiedDateTime = NOW(),
    t.TicketClosedDateTime = IF(TicketStatusID = 4, NOW(), t.TicketClosedDateTime)
  WHERE t.TicketID = TicketID AND IFNULL(TicketStatusID, 0) <> 0
    AND EXISTS (SELECT 1 FROM TicketStatus s WHERE s.TicketStatusID = TicketStatusID);
  CALL AddTicketUpdate(TicketID, LoggedInUserID, Comments, NULL, NULL);
  SELECT TicketID, 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE GetTicketUpdates(IN TicketID BIGINT)
BEGIN
  SELECT u.TicketUpdateID, u.TicketID, u.TicketStatusID, s.TicketStatusName, u.UpdatedByUserID, u.UpdateDateTime,
         u.ReasonForReopen, u.AssignUserID, u.Comments
  FROM TicketUpdates u LEFT JOIN TicketStatus s ON s.TicketStatusID = u.TicketStatusID
  WHERE u.TicketID = TicketID ORDER BY u.TicketUpdateID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Files: kept in the database, attached to a ticket by SaveTicket or ResolveTicket
CREATE PROCEDURE SaveTicketFile(IN RecMode VARCHAR(30), IN TicketUpdateID BIGINT, IN File LONGBLOB,
  IN FileContentType VARCHAR(100), IN FileName VARCHAR(255))
BEGIN
  INSERT INTO TicketFiles (TicketUpdateID, File, FileContentType, FileName, UploadedDateTime)
  VALUES (NULLIF(TicketUpdateID, 0), File, FileContentType, FileName, NOW());
  SELECT LAST_INSERT_ID() AS TicketFileID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE GetTicketFilesByUserID(IN TicketID BIGINT, IN UserID VARCHAR(50))
BEGIN
  SELECT f.TicketFileID, f.TicketID, f.TicketUpdateID, f.TicketResolutionID, f.FileName, f.FileContentType,
         f.UploadedDateTime
  FROM TicketFiles f WHERE f.TicketID = TicketID ORDER BY f.TicketFileID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE GetTicketFile(IN TicketFileID BIGINT)
BEGIN
  SELECT f.TicketFileID, f.TicketID, f.FileName, f.FileContentType, f.File FROM TicketFiles f WHERE f.TicketFileID = TicketFileID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Lookups
CREATE PROCEDURE GetTicketTypes(IN id INT)
BEGIN
  SELECT t.TicketTypeID, t.TicketType FROM TicketTypes t WHERE IFNULL(id, 0) = 0 OR t.TicketTypeID = id ORDER BY t.TicketTypeID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE GetPriorities(IN id INT)
BEGIN
  SELECT p.PriorityID, p.Priority FROM Priorities p WHERE IFNULL(id, 0) = 0 OR p.PriorityID = id ORDER BY p.PriorityID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- The statuses a ticket may move to from the given one (every status when none is given)
CREATE PROCEDURE GetRelevantTicketStatus(IN TicketStatusID INT, IN UserID VARCHAR(50))
BEGIN
  SELECT s.TicketStatusID, s.TicketStatusName FROM TicketStatus s
  WHERE IFNULL(TicketStatusID, 0) = 0
     OR EXISTS (SELECT 1 FROM TicketStatusFlow f WHERE f.FromStatusID = TicketStatusID AND f.ToStatusID = s.TicketStatusID)
  ORDER BY s.TicketStatusID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE GetCustomerContactsByProjectID(IN ProjectID VARCHAR(50), IN LoggedInUserID VARCHAR(50))
BEGIN
  SELECT cc.CustomerContactID, cc.CustomerID, cc.FirstName, cc.MiddleName, cc.LastName, cc.Gender,
         CONCAT_WS(' ', cc.FirstName, cc.LastName) AS ContactName
  FROM CustomerContact cc JOIN Project p ON p.CustomerID = cc.CustomerID WHERE p.ProjectID = ProjectID
  ORDER BY cc.FirstName, cc.LastName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Assignments
CREATE PROCEDURE GetTicketAssignment(IN TicketID BIGINT)
BEGIN
  SELECT a.TicketAssignmentID, a.TicketID, t.ProjectID, a.AssignedToUserID, CONCAT_WS(' ', e.FirstName, e.LastName) AS AssignedToName,
         a.AssignedHours, a.AdditionalHours, a.ReasonForAdditionalHours, a.AssignedBy, a.AssignedDateTime
  FROM TicketAssignments a JOIN Tickets t ON t.TicketID = a.TicketID LEFT JOIN Users u ON u.UserID = a.AssignedToUserID
  LEFT JOIN Employee e ON e.EmployeeID = u.EmployeeID
  WHERE a.TicketID = TicketID ORDER BY a.TicketAssignmentID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Assigns the ticket to a user with hours (RecMode Delete removes the assignment). Count and AssignedToEmail are
-- text: the caller joins those of a list.
CREATE PROCEDURE SaveTicketAssignment(IN RecMode VARCHAR(30), IN TicketID BIGINT, IN AssignToUserID VARCHAR(50),
  IN AssignedHours DECIMAL(10,2), IN AddHours DECIMAL(10,2), IN AddHoursReason TEXT, IN LoggedInUserID VARCHAR(50))
proc: BEGIN
  DECLARE vEmail VARCHAR(100) DEFAULT (SELECT e.PersonalEmailID FROM Users u JOIN Employee e ON e.EmployeeID = u.EmployeeID
    WHERE u.UserID = AssignToUserID);
  IF NOT EXISTS (SELECT 1 FROM Tickets t WHERE t.TicketID = TicketID)
     OR NOT EXISTS (SELECT 1 FROM Users u WHERE u.UserID = AssignToUserID AND u.EmployeeID IS NOT NULL) THEN
    SELECT CAST('0' AS CHAR(1000)) AS Count, CAST('' AS CHAR(4000)) AS AssignedToEmail;
    SELECT 1 AS Status, 'Unknown ticket or employee user.' AS ErrMsg; LEAVE proc;
  END IF;
  IF UPPER(IFNULL(RecMode, '')) = 'DELETE' THEN
    DELETE a FROM TicketAssignments a WHERE a.TicketID = TicketID AND a.AssignedToUserID = AssignToUserID;
  ELSE
    INSERT INTO TicketAssignments (TicketID, AssignedToUserID, AssignedHours, AdditionalHours, ReasonForAdditionalHours,
      AssignedBy, AssignedDateTime)
    VALUES (TicketID, AssignToUserID, AssignedHours, AddHours, AddHoursReason, LoggedInUserID, NOW())
    ON DUPLICATE KEY UPDATE AssignedHours = VALUES(AssignedHours), AdditionalHours = VALUES(AdditionalHours),
      ReasonForAdditionalHours = VALUES(ReasonForAdditionalHours);
    UPDATE Tickets t SET t.TicketAssignDateTime = IFNULL(t.TicketAssignDateTime, NOW()),
      t.TicketStatusID = IF(t.TicketStatusID = 1, 2, t.TicketStatusID)
    WHERE t.TicketID = TicketID;
    CALL AddTicketUpdate(TicketID, LoggedInUserID, 'Ticket assigned.', NULL, AssignToUserID);
  END IF;
  SELECT CAST('1' AS CHAR(1000)) AS Count, CAST(IFNULL(vEmail, '') AS CHAR(4000)) AS AssignedToEmail;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteTicketAssignment(IN TicketID BIGINT, IN TicketAssignmentID BIGINT, IN LoggedInUserID VARCHAR(50))
BEGIN
  DECLARE vRows INT;
  DELETE a FROM TicketAssignments a WHERE a.TicketAssignmentID = TicketAssignmentID AND a.TicketID = TicketID;
  SET vRows = ROW_COUNT();
  SELECT TicketAssignmentID;
  SELECT IF(vRows > 0, 0, 1) AS Status, IF(vRows > 0, 'Deleted.', 'Assignment not found.') AS ErrMsg;
END //

-- Addresses of a ticket's notice: the project's lists, and the reporter where the project says so
CREATE PROCEDURE GetProjectsEmailsByUserID(IN TicketID BIGINT, IN ProjID VARCHAR(50), IN UserID VARCHAR(50))
BEGIN
  SELECT t.TicketID, p.ProjectID,
         CONCAT_WS(',', NULLIF(p.ProjectEmailsTO, ''), IF(p.SendEmailToReportedBy = 1 AND t.ReportedBy LIKE '%@%', t.ReportedBy, NULL)) AS EmailsTO,
         p.ProjectEmailsCC AS EmailsCC
  FROM Project p LEFT JOIN Tickets t ON t.TicketID = TicketID AND t.ProjectID = p.ProjectID
  WHERE p.ProjectID = IFNULL(NULLIF(ProjID, ''), (SELECT x.ProjectID FROM Tickets x WHERE x.TicketID = TicketID));
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Addresses of the resolved notice: as above, with the ticket's assignees copied
CREATE PROCEDURE GetResolveTicketEmails(IN TicketID BIGINT, IN ProjID VARCHAR(50), IN UserID VARCHAR(50))
BEGIN
  SELECT t.TicketID, p.ProjectID,
         CONCAT_WS(',', NULLIF(p.ProjectEmailsTO, ''), IF(p.SendEmailToReportedBy = 1 AND t.ReportedBy LIKE '%@%', t.ReportedBy, NULL)) AS EmailsTO,
         CONCAT_WS(',', NULLIF(p.ProjectEmailsCC, ''),
           (SELECT GROUP_CONCAT(e.PersonalEmailID) FROM TicketAssignments a JOIN Users u ON u.UserID = a.AssignedToUserID
            JOIN Employee e ON e.EmployeeID = u.EmployeeID WHERE a.TicketID = t.TicketID AND e.PersonalEmailID <> '')) AS EmailsCC
  FROM Tickets t JOIN Project p ON p.ProjectID = t.ProjectID WHERE t.TicketID = TicketID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

DELIMITER ;

-- Dashboards, manager reports and charts. Administrators, HR and project managers (roles 1 to 3) see every
-- employee; the others see their own data. Reports and charts answer their rows as they are.
DELIMITER //

CREATE FUNCTION SeesAll(pUserID VARCHAR(50)) RETURNS INT READS SQL DATA
  RETURN EXISTS (SELECT 1 FROM Users u WHERE u.UserID = pUserID AND u.RoleID IN (1, 2, 3)) //

CREATE PROCEDURE GetDashboardWidgets(IN UserID VARCHAR(50), IN RID INT)
BEGIN
  SELECT w.WidgetID, w.WidgetName FROM DashboardWidgets w JOIN RoleWidgets r ON r.WidgetID = w.WidgetID
  WHERE r.RoleID = IFNULL(NULLIF(RID, 0), (SELECT u.RoleID FROM Users u WHERE u.UserID = UserID)) ORDER BY w.SortOrder;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE GetDBTicketSummary(IN UserID VARCHAR(50))
BEGIN
  SELECT s.TicketStatusID, s.TicketStatusName, COUNT(v.TicketID) AS TicketCount
  FROM TicketStatus s LEFT JOIN (Tickets t JOIN UserTickets v ON v.TicketID = t.TicketID AND v.UserID = UserID)
    ON t.TicketStatusID = s.TicketStatusID
  GROUP BY s.TicketStatusID, s.TicketStatusName ORDER BY s.TicketStatusID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Hours booked per day of the last seven days against the working hours of a day
CREATE PROCEDURE GetDBTimesheetStatus(IN UserID VARCHAR(50))
BEGIN
  WITH RECURSIVE days AS (SELECT CURDATE() - INTERVAL 6 DAY AS TSDate UNION ALL SELECT d.TSDate + INTERVAL 1 DAY FROM days d WHERE d.TSDate < CURDATE())
  SELECT d.TSDate AS `Date`, IFNULL(SUM(ts.Hours), 0) AS BookedHours,
         (SELECT s.WorkingHoursPerDay FROM AppSettings s WHERE s.SettingsID = 1) AS WorkingHours
  FROM days d LEFT JOIN Timesheets ts ON ts.TSDate = d.TSDate AND ts.UserID = UserID GROUP BY d.TSDate ORDER BY d.TSDate;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE GetDBTimesheetStatusEMP(IN UserID VARCHAR(50))
BEGIN
  SELECT u.UserID, e.EmployeeID, CONCAT_WS(' ', e.FirstName, e.LastName) AS EmpName,
         IFNULL(SUM(IF(ts.TSDate > CURDATE() - INTERVAL 7 DAY, ts.Hours, 0)), 0) AS BookedHoursLast7Days,
         MAX(ts.TSDate) AS LastBookedDate
  FROM Users u JOIN Employee e ON e.EmployeeID = u.EmployeeID LEFT JOIN Timesheets ts ON ts.UserID = u.UserID
  WHERE SeesAll(UserID) AND e.IsActive = 1 GROUP BY u.UserID, e.EmployeeID, EmpName ORDER BY EmpName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Hours booked this month per project of the user's (every project's for those who see all)
CREATE PROCEDURE GetDBProjectWiseTimesheetStatus(IN UserID VARCHAR(50))
BEGIN
  SELECT p.ProjectID, p.ProjectName, IFNULL(SUM(ts.Hours), 0) AS BookedHours FROM Project p
  LEFT JOIN Timesheets ts ON ts.ProjectID = p.ProjectID AND ts.TSDate >= DATE_FORMAT(CURDATE(), '%Y-%m-01')
  WHERE p.IsActive = 1 AND (SeesAll(UserID) OR p.ProjectID IN (SELECT x.ProjectID FROM UserProjects x WHERE x.UserID = UserID))
  GROUP BY p.ProjectID, p.ProjectName ORDER BY p.ProjectName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Estimated hours of a project's tickets against the hours booked on them
CREATE PROCEDURE GetDBProjectWisePerformance(IN UserID VARCHAR(50))
BEGIN
  SELECT p.ProjectID, p.ProjectName,
         (SELECT IFNULL(SUM(t.EstimatedHours), 0) FROM Tickets t WHERE t.ProjectID = p.ProjectID) AS EstimatedHours,
         (SELECT IFNULL(SUM(ts.Hours), 0) FROM Timesheets ts WHERE ts.ProjectID = p.ProjectID) AS BookedHours
  FROM Project p
  WHERE p.IsActive = 1 AND (SeesAll(UserID) OR p.ProjectID IN (SELECT x.ProjectID FROM UserProjects x WHERE x.UserID = UserID))
  ORDER BY p.ProjectName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Active AMC contracts ending, and unpaid BREP amounts falling due, within the alert days of the settings
CREATE PROCEDURE GetDBAlerts(IN UserID VARCHAR(50))
BEGIN
  SELECT 'AMC' AS AlertType, a.CustAMCID AS RefID, c.CompanyName AS CustomerName, a.ProjectID, a.AMCEndDate AS DueDate
  FROM CustomerAMC a JOIN Customer c ON c.CustomerID = a.CustomerID JOIN AppSettings s ON s.SettingsID = 1
  WHERE a.IsActive = 1 AND a.AMCEndDate BETWEEN CURDATE() AND CURDATE() + INTERVAL s.AMCDays DAY
  UNION ALL
  SELECT 'BREP', b.CustBREPID, c.CompanyName, NULL, b.BREPDueDate
  FROM CustomerBREP b JOIN Customer c ON c.CustomerID = b.CustomerID JOIN AppSettings s ON s.SettingsID = 1
  WHERE b.BREPPaidDate IS NULL AND b.BREPDueDate BETWEEN CURDATE() AND CURDATE() + INTERVAL s.BREPDays DAY
  ORDER BY DueDate;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Manager reports: a period, a project, and comma lists of ticket types and statuses (''/NULL means all)
CREATE PROCEDURE RptMgrTickets(IN FromDate DATETIME, IN ToDate DATETIME, IN ProjectID VARCHAR(50), IN TicketTypeID VARCHAR(200),
  IN TicketStatusID VARCHAR(200), IN UserID VARCHAR(50))
  SELECT t.* FROM TicketList t
  WHERE (FromDate IS NULL OR DATE(t.TicketDate) >= DATE(FromDate)) AND (ToDate IS NULL OR DATE(t.TicketDate) <= DATE(ToDate))
    AND (IFNULL(ProjectID, '') = '' OR t.ProjectID = ProjectID)
    AND (IFNULL(TicketTypeID, '') = '' OR FIND_IN_SET(t.TicketTypeID, REPLACE(TicketTypeID, ' ', '')) > 0)
    AND (IFNULL(TicketStatusID, '') = '' OR FIND_IN_SET(t.TicketStatusID, REPLACE(TicketStatusID, ' ', '')) > 0)
  ORDER BY t.TicketDate, t.TicketID //

CREATE PROCEDURE RptMgrTimesheets(IN FromDate DATETIME, IN ToDate DATETIME, IN ProjectID VARCHAR(50), IN TicketTypeID VARCHAR(200),
  IN TicketStatusID VARCHAR(200), IN UserID VARCHAR(50))
  SELECT ts.TimesheetID, ts.TSDate AS `Date`, ts.UserID, CONCAT_WS(' ', e.FirstName, e.LastName) AS EmpName, ts.ProjectID,
         t.ProjectName, ts.TicketID, t.ShortTitle, t.TicketType, t.TicketStatusName, ts.Hours, ts.Description
  FROM Timesheets ts JOIN TicketList t ON t.TicketID = ts.TicketID LEFT JOIN Users u ON u.UserID = ts.UserID
  LEFT JOIN Employee e ON e.EmployeeID = u.EmployeeID
  WHERE (FromDate IS NULL OR ts.TSDate >= DATE(FromDate)) AND (ToDate IS NULL OR ts.TSDate <= DATE(ToDate))
    AND (IFNULL(ProjectID, '') = '' OR ts.ProjectID = ProjectID)
    AND (IFNULL(TicketTypeID, '') = '' OR FIND_IN_SET(t.TicketTypeID, REPLACE(TicketTypeID, ' ', '')) > 0)
    AND (IFNULL(TicketStatusID, '') = '' OR FIND_IN_SET(t.TicketStatusID, REPLACE(TicketStatusID, ' ', '')) > 0)
  ORDER BY ts.TSDate, ts.TimesheetID //

-- Hours assigned against hours booked (in the period) per ticket and assignee
CREATE PROCEDURE RptMgrAssignedBookedTimesheets(IN FromDate DATETIME, IN ToDate DATETIME, IN ProjectID VARCHAR(50),
  IN TicketTypeID VARCHAR(200), IN TicketStatusID VARCHAR(200), IN UserID VARCHAR(50))
  SELECT a.TicketID, t.ShortTitle, t.ProjectID, t.ProjectName, a.AssignedToUserID, CONCAT_WS(' ', e.FirstName, e.LastName) AS EmpName,
         a.AssignedHours + a.AdditionalHours AS AssignedHours,
         (SELECT IFNULL(SUM(ts.Hours), 0) FROM Timesheets ts WHERE ts.TicketID = a.TicketID AND ts.UserID = a.AssignedToUserID
            AND (FromDate IS NULL OR ts.TSDate >= DATE(FromDate)) AND (ToDate IS NULL OR ts.TSDate <= DATE(ToDate))) AS BookedHours
  FROM TicketAssignments a JOIN TicketList t ON t.TicketID = a.TicketID LEFT JOIN Users u ON u.UserID = a.AssignedToUserID
  LEFT JOIN Employee e ON e.EmployeeID = u.EmployeeID
  WHERE (IFNULL(ProjectID, '') = '' OR t.ProjectID = ProjectID)
    AND (IFNULL(TicketTypeID, '') = '' OR FIND_IN_SET(t.TicketTypeID, REPLACE(TicketTypeID, ' ', '')) > 0)
    AND (IFNULL(TicketStatusID, '') = '' OR FIND_IN_SET(t.TicketStatusID, REPLACE(TicketStatusID, ' ', '')) > 0)
  ORDER BY a.TicketID, a.AssignedToUserID //

-- Booked hours of the lines between two months (the end month counts whole) on tickets of a billing type
CREATE VIEW BookedHours AS
  SELECT ts.TimesheetID, ts.TSDate, DATE_FORMAT(ts.TSDate, '%m/%Y') AS ForMonth, DATE_FORMAT(ts.TSDate, '%Y-%m') AS MonthKey,
         ts.UserID, u.EmployeeID, CONCAT_WS(' ', e.FirstName, e.LastName) AS EmpName, ts.ProjectID, p.ProjectName,
         t.BillingType, t.BillingSubType, ts.Hours
  FROM Timesheets ts JOIN Tickets t ON t.TicketID = ts.TicketID LEFT JOIN Project p ON p.ProjectID = ts.ProjectID
  LEFT JOIN Users u ON u.UserID = ts.UserID LEFT JOIN Employee e ON e.EmployeeID = u.EmployeeID //

CREATE PROCEDURE RptMgrMonthwiseTimesheets(IN FromDate DATETIME, IN ToDate DATETIME, IN UserID VARCHAR(50),
  IN ProjectID VARCHAR(50), IN BillingType VARCHAR(50))
  SELECT b.ForMonth, b.ProjectID, b.ProjectName, SUM(b.Hours) AS BookedHours FROM BookedHours b
  WHERE (FromDate IS NULL OR b.TSDate >= DATE(FromDate)) AND (ToDate IS NULL OR b.TSDate <= LAST_DAY(ToDate))
    AND (IFNULL(ProjectID, '') = '' OR b.ProjectID = ProjectID) AND (IFNULL(BillingType, '') = '' OR b.BillingType = BillingType)
  GROUP BY b.MonthKey, b.ForMonth, b.ProjectID, b.ProjectName ORDER BY b.MonthKey, b.ProjectName //

CREATE PROCEDURE ChartMgrMonthwiseProjectwiseTimesheets(IN FromDate DATETIME, IN ToDate DATETIME, IN UserID VARCHAR(50),
  IN ProjectID VARCHAR(50), IN BillingType VARCHAR(50), IN BillingSubType VARCHAR(50))
  SELECT b.ForMonth, b.ProjectID, b.ProjectName, SUM(b.Hours) AS BookedHours FROM BookedHours b
  WHERE (FromDate IS NULL OR b.TSDate >= DATE(FromDate)) AND (ToDate IS NULL OR b.TSDate <= LAST_DAY(ToDate))
    AND (IFNULL(ProjectID, '') = '' OR b.ProjectID = ProjectID) AND (IFNULL(BillingType, '') = '' OR b.BillingType = BillingType)
    AND (IFNULL(BillingSubType, '') = '' OR b.BillingSubType = BillingSubType)
  GROUP BY b.MonthKey, b.ForMonth, b.ProjectID, b.ProjectName ORDER BY b.MonthKey, b.ProjectName //

CREATE PROCEDURE ChartMgrMonthwiseTimesheets(IN FromDate DATETIME, IN ToDate DATETIME, IN UserID VARCHAR(50),
  IN ProjectID VARCHAR(50), IN BillingType VARCHAR(50))
  SELECT b.ForMonth, SUM(b.Hours) AS BookedHours FROM BookedHours b
  WHERE (FromDate IS NULL OR b.TSDate >= DATE(FromDate)) AND (ToDate IS NULL OR b.TSDate <= LAST_DAY(ToDate))
    AND (IFNULL(ProjectID, '') = '' OR b.ProjectID = ProjectID) AND (IFNULL(BillingType, '') = '' OR b.BillingType = BillingType)
  GROUP BY b.MonthKey, b.ForMonth ORDER BY b.MonthKey //

CREATE PROCEDURE ChartMgrEmpwiseProjectTimesheets(IN FromDate DATETIME, IN ToDate DATETIME, IN UserID VARCHAR(50),
  IN EmployeeID VARCHAR(50), IN BillingType VARCHAR(50))
  SELECT b.EmployeeID, b.EmpName, b.ProjectID, b.ProjectName, SUM(b.Hours) AS BookedHours FROM BookedHours b
  WHERE (FromDate IS NULL OR b.TSDate >= DATE(FromDate)) AND (ToDate IS NULL OR b.TSDate <= LAST_DAY(ToDate))
    AND (IFNULL(EmployeeID, '') = '' OR b.EmployeeID = EmployeeID) AND (IFNULL(BillingType, '') = '' OR b.BillingType = BillingType)
  GROUP BY b.EmployeeID, b.EmpName, b.ProjectID, b.ProjectName ORDER BY b.EmpName, b.ProjectName //

-- Attendance against booked hours per employee and day of a month, with the day's outdoor remarks when asked
CREATE PROCEDURE RptMgrAttendanceVSTimesheets(IN month INT, IN year INT, IN UserID VARCHAR(50), IN ShowODRemarks INT)
  WITH RECURSIVE days AS (SELECT MAKEDATE(year, 1) + INTERVAL (month - 1) MONTH AS Day
    UNION ALL SELECT d.Day + INTERVAL 1 DAY FROM days d WHERE d.Day < LAST_DAY(MAKEDATE(year, 1) + INTERVAL (month - 1) MONTH))
  SELECT e.EmployeeID, CONCAT_WS(' ', e.FirstName, e.LastName) AS EmpName, d.Day AS `Date`,
         ROUND(IFNULL(TIMESTAMPDIFF(MINUTE, a.InTime, a.OutTime), 0) / 60, 2) AS AttendanceHours,
         (SELECT IFNULL(SUM(ts.Hours), 0) FROM Timesheets ts WHERE ts.UserID = u.UserID AND ts.TSDate = d.Day) AS BookedHours,
         IF(ShowODRemarks, (SELECT GROUP_CONCAT(o.Remarks SEPARATOR '; ') FROM OutdoorEntries o
            WHERE o.EmployeeID = e.EmployeeID AND o.ODDate = d.Day), NULL) AS ODRemarks
  FROM Employee e LEFT JOIN Users u ON u.EmployeeID = e.EmployeeID CROSS JOIN days d
  LEFT JOIN Attendance a ON a.MachineID = e.MachineId AND a.AttendanceDate = d.Day
  WHERE e.IsActive = 1 ORDER BY EmpName, d.Day //

CREATE PROCEDURE RptMgrAttendanceVSTimesheetsWeekly(IN month INT, IN year INT, IN UserID VARCHAR(50), IN ShowODRemarks INT)
  WITH RECURSIVE days AS (SELECT MAKEDATE(year, 1) + INTERVAL (month - 1) MONTH AS Day
    UNION ALL SELECT d.Day + INTERVAL 1 DAY FROM days d WHERE d.Day < LAST_DAY(MAKEDATE(year, 1) + INTERVAL (month - 1) MONTH))
  SELECT e.EmployeeID, CONCAT_WS(' ', e.FirstName, e.LastName) AS EmpName, MIN(d.Day) AS WeekStart, MAX(d.Day) AS WeekEnd,
         ROUND(SUM(IFNULL(TIMESTAMPDIFF(MINUTE, a.InTime, a.OutTime), 0)) / 60, 2) AS AttendanceHours,
         SUM((SELECT IFNULL(SUM(ts.Hours), 0) FROM Timesheets ts WHERE ts.UserID = u.UserID AND ts.TSDate = d.Day)) AS BookedHours,
         IF(ShowODRemarks, GROUP_CONCAT((SELECT GROUP_CONCAT(o.Remarks SEPARATOR '; ') FROM OutdoorEntries o
            WHERE o.EmployeeID = e.EmployeeID AND o.ODDate = d.Day) SEPARATOR '; '), NULL) AS ODRemarks
  FROM Employee e LEFT JOIN Users u ON u.EmployeeID = e.EmployeeID CROSS JOIN days d
  LEFT JOIN Attendance a ON a.MachineID = e.MachineId AND a.AttendanceDate = d.Day
  WHERE e.IsActive = 1 GROUP BY e.EmployeeID, EmpName, YEARWEEK(d.Day, 3) ORDER BY EmpName, WeekStart //

CREATE PROCEDURE RptMgrOutdoorEntries(IN month INT, IN year INT, IN UserID VARCHAR(50))
  SELECT o.EmployeeID, CONCAT_WS(' ', e.FirstName, e.LastName) AS EmpName, o.ODDate, o.InTime, o.OutTime, o.ProjectID,
         p.ProjectName, o.Remarks
  FROM OutdoorEntries o JOIN Employee e ON e.EmployeeID = o.EmployeeID LEFT JOIN Project p ON p.ProjectID = o.ProjectID
  WHERE MONTH(o.ODDate) = month AND YEAR(o.ODDate) = year ORDER BY o.ODDate, EmpName, o.InTime //

-- AMC reports: hours bought and used (approved generated timesheets of the period) per contract
CREATE PROCEDURE RptAMCHoursSummaryReport(IN UserID VARCHAR(50), IN ProjectID VARCHAR(50), IN CustomerAMCID INT,
  IN StartDate DATETIME, IN EndDate DATETIME)
  SELECT a.CustAMCID, a.CustomerID, a.CustomerName, a.ProjectID, a.ProjectName, a.AMCStartDate, a.AMCEndDate,
         a.PurchaseHours + a.CarryFwdHours AS PurchasedHours,
         (SELECT IFNULL(SUM(x.Hours), 0) FROM GenTimesheets h JOIN GenTimesheetHours x ON x.GenTSID = h.GenTSID
          WHERE h.CustomerAMCID = a.CustAMCID AND h.GenTSStatus = 4 AND (StartDate IS NULL OR x.HoursDate >= DATE(StartDate))
            AND (EndDate IS NULL OR x.HoursDate <= DATE(EndDate))) AS UsedHours,
         a.BalanceHours
  FROM AMCList a WHERE (IFNULL(ProjectID, '') = '' OR a.ProjectID = ProjectID)
    AND (IFNULL(CustomerAMCID, 0) = 0 OR a.CustAMCID = CustomerAMCID)
  ORDER BY a.CustomerName, a.CustAMCID //

CREATE PROCEDURE RptAMCDetails(IN UserID VARCHAR(50), IN ProjectID VARCHAR(50), IN CustomerAMCID INT)
  SELECT a.CustAMCID, a.CustomerName, a.ProjectID, a.ProjectName, a.AMCStartDate, a.AMCEndDate, a.IsActive, l.AMCLineDate,
         l.PurDays, l.PurHours, l.PerDayRate, l.Amount, l.InvoiceNo, l.InvoiceDate, l.PaidDate
  FROM AMCList a LEFT JOIN CustomerAMCLines l ON l.CustAMCID = a.CustAMCID
  WHERE (IFNULL(ProjectID, '') = '' OR a.ProjectID = ProjectID) AND (IFNULL(CustomerAMCID, 0) = 0 OR a.CustAMCID = CustomerAMCID)
  ORDER BY a.CustAMCID, l.AMCLineDate //

DELIMITER ;
