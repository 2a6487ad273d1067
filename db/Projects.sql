-- Procedures of Projects.svc: projects, their billing ratios (the project's team) and the lists a user books on.
DELIMITER //

CREATE VIEW ProjectList AS
  SELECT p.ProjectID, p.ProjectName, p.Description, p.ProductID, pr.ProductName, p.CustomerID, c.CompanyName AS CustomerName,
         p.ContactPerson, p.StartDate, p.EndDate, p.BillingType, p.IsActive, p.ProjectEmailsTO, p.ProjectEmailsCC,
         p.IsDefault, p.EstimatedManDays, p.ProjectValue, p.TDSPerc, p.AddManDays, p.AddProjectValue,
         p.SendEmailToReportedBy, p.TravelType, p.NAVProjectDimCode
  FROM Project p LEFT JOIN Product pr ON pr.ProductID = p.ProductID LEFT JOIN Customer c ON c.CustomerID = p.CustomerID //

-- Active projects on whose team (billing ratios) the user's employee stands
CREATE VIEW UserProjects AS
  SELECT DISTINCT u.UserID, l.* FROM Users u
  JOIN BillingHourRatio b ON b.EmployeeID = u.EmployeeID JOIN ProjectList l ON l.ProjectID = b.ProjectID
  WHERE l.IsActive = 1 //

CREATE PROCEDURE GetProjects(IN ProjID VARCHAR(50))
BEGIN
  SELECT * FROM ProjectList l WHERE IFNULL(ProjID, '') = '' OR l.ProjectID = ProjID ORDER BY l.ProjectName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE GetProjectsByUserID(IN ProjID VARCHAR(50), IN UserID VARCHAR(50), IN CustID VARCHAR(50))
BEGIN
  SELECT * FROM UserProjects l WHERE l.UserID = UserID AND (IFNULL(ProjID, '') = '' OR l.ProjectID = ProjID)
    AND (IFNULL(CustID, '') = '' OR l.CustomerID = CustID) ORDER BY l.ProjectName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE GetProjectListForTSBookingByUserID(IN ProjID VARCHAR(50), IN UserID VARCHAR(50))
BEGIN
  SELECT l.ProjectID, l.ProjectName, l.CustomerID, l.CustomerName FROM UserProjects l
  WHERE l.UserID = UserID AND (IFNULL(ProjID, '') = '' OR l.ProjectID = ProjID) ORDER BY l.ProjectName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE GetCustomerListForTSBookingByUserID(IN CustID VARCHAR(50), IN UserID VARCHAR(50))
BEGIN
  SELECT DISTINCT l.CustomerID, l.CustomerName AS CompanyName FROM UserProjects l
  WHERE l.UserID = UserID AND (IFNULL(CustID, '') = '' OR l.CustomerID = CustID) ORDER BY l.CustomerName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SaveProject(IN RecMode VARCHAR(20), IN ProjID VARCHAR(50), IN ProductID INT, IN ProjName VARCHAR(200),
  IN Description VARCHAR(1000), IN CustomerID VARCHAR(50), IN ContactPerson VARCHAR(100), IN BillingType VARCHAR(20),
  IN StartDate DATETIME, IN EndDate DATETIME, IN IsActive INT, IN ProjectEmailsTO VARCHAR(1000),
  IN ProjectEmailsCC VARCHAR(1000), IN IsDefault INT, IN EstimatedManDays DECIMAL(10,2), IN ProjectValue DECIMAL(18,2),
  IN TDSPerc DECIMAL(5,2), IN AddManDays DECIMAL(10,2), IN AddProjectValue DECIMAL(18,2), IN SendEmailToReportedBy INT,
  IN TravelType INT, IN NAVProjectDimCode VARCHAR(20))
proc: BEGIN
  DECLARE vExists INT DEFAULT (SELECT COUNT(*) FROM Project p WHERE p.ProjectID = ProjID);
  IF IFNULL(ProjID, '') = '' OR NOT EXISTS (SELECT 1 FROM Customer c WHERE c.CustomerID = CustomerID) THEN
    SELECT ProjID AS ProjectID; SELECT 1 AS Status, 'A project ID and a known customer are required.' AS ErrMsg; LEAVE proc;
  END IF;
  IF UPPER(LEFT(IFNULL(RecMode, ''), 1)) IN ('I', 'A') THEN
    IF vExists > 0 THEN
      SELECT ProjID AS ProjectID; SELECT 2 AS Status, CONCAT('Project ', ProjID, ' already exists.') AS ErrMsg; LEAVE proc;
    END IF;
    INSERT INTO Project (ProjectID) VALUES (ProjID);
  ELSEIF vExists = 0 THEN
    SELECT ProjID AS ProjectID; SELECT 3 AS Status, CONCAT('Project ', ProjID, ' not found.') AS ErrMsg; LEAVE proc;
  END IF;
  UPDATE Project p SET p.ProductID = NULLIF(ProductID, 0), p.ProjectName = ProjName, p.Description = Description,
    p.CustomerID = CustomerID, p.ContactPerson = ContactPerson, p.BillingType = BillingType, p.StartDate = StartDate,
    p.EndDate = EndDate, p.IsActive = IsActive, p.ProjectEmailsTO = ProjectEmailsTO, p.ProjectEmailsCC = ProjectEmailsCC,
    p.IsDefault = IsDefault, p.EstimatedManDays = EstimatedManDays, p.ProjectValue = ProjectValue, p.TDSPerc = TDSPerc,
    p.AddManDays = AddManDays, p.AddProjectValue = AddProjectValue, p.SendEmailToReportedBy = SendEmailToReportedBy,
    p.TravelType = TravelType, p.NAVProjectDimCode = NAVProjectDimCode
  WHERE p.ProjectID = ProjID;
  SELECT ProjID AS ProjectID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteProject(IN ProjID VARCHAR(50))
BEGIN
  DELETE b FROM BillingHourRatio b WHERE b.ProjectID = ProjID;
  DELETE p FROM Project p WHERE p.ProjectID = ProjID;
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Status, IF(ROW_COUNT() > 0, 'Deleted.', 'Project not found.') AS ErrMsg;
END //

CREATE PROCEDURE GetBillingHourRatios(IN ProjID VARCHAR(50))
BEGIN
  SELECT b.ProjectID, b.EmployeeID, CONCAT_WS(' ', e.FirstName, e.LastName) AS EmployeeName, b.StartDate,
         b.OnSiteRatio, b.OffSiteRatio
  FROM BillingHourRatio b JOIN Employee e ON e.EmployeeID = b.EmployeeID
  WHERE IFNULL(ProjID, '') = '' OR b.ProjectID = ProjID ORDER BY b.ProjectID, EmployeeName, b.StartDate;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- One ratio of an employee on a project from a date: inserted, or updated where that date already has one
CREATE PROCEDURE SaveBillingHourRatio(IN RecMode VARCHAR(20), IN ProjID VARCHAR(50), IN EmpID VARCHAR(50),
  IN OnsiteRatio DECIMAL(9,2), IN OffsiteRatio DECIMAL(9,2), IN StartDate DATETIME)
proc: BEGIN
  IF NOT EXISTS (SELECT 1 FROM Project p WHERE p.ProjectID = ProjID)
     OR NOT EXISTS (SELECT 1 FROM Employee e WHERE e.EmployeeID = EmpID) THEN
    SELECT ProjID AS ProjectID, EmpID AS EmployeeID; SELECT 1 AS Status, 'Unknown project or employee.' AS ErrMsg; LEAVE proc;
  END IF;
  INSERT INTO BillingHourRatio (ProjectID, EmployeeID, StartDate, OnSiteRatio, OffSiteRatio)
  VALUES (ProjID, EmpID, StartDate, OnsiteRatio, OffsiteRatio)
  ON DUPLICATE KEY UPDATE OnSiteRatio = VALUES(OnSiteRatio), OffSiteRatio = VALUES(OffSiteRatio);
  SELECT ProjID AS ProjectID, EmpID AS EmployeeID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

-- A date of 0001-01-01 (none given) deletes every ratio of the employee on the project.
CREATE PROCEDURE DeleteBillingHourRatio(IN ProjID VARCHAR(50), IN EmpID VARCHAR(50), IN StartDate DATETIME)
BEGIN
  DELETE b FROM BillingHourRatio b WHERE b.ProjectID = ProjID AND b.EmployeeID = EmpID
    AND (StartDate < '1900-01-01' OR b.StartDate = DATE(StartDate));
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Status, IF(ROW_COUNT() > 0, 'Deleted.', 'Ratio not found.') AS ErrMsg;
END //

DELIMITER ;
