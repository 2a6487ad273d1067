-- Procedures of HR.svc. Request statuses (db/schema.sql, RequestStatus): 1 saved, 2 submitted, 3 approved,
-- 4 rejected, 5 cancelled. Submit, cancel and delete answer their verdict as Status and ErrMsg in the first result set.
DELIMITER //

-- Whether the user is one of the first or second approvers of the approval process
CREATE FUNCTION IsApprover(pProcessID INT, pUserID VARCHAR(50)) RETURNS INT READS SQL DATA
  RETURN EXISTS (SELECT 1 FROM ApprovalConfiguration c WHERE c.ApprovalProcessID = pProcessID AND c.IsActive = 1
    AND (FIND_IN_SET(pUserID, REPLACE(IFNULL(c.FirstApprovers, ''), ' ', '')) > 0
         OR FIND_IN_SET(pUserID, REPLACE(IFNULL(c.SecondApprovers, ''), ' ', '')) > 0)) //

CREATE PROCEDURE GetApprovalConfiguration(IN UserID VARCHAR(50), IN ApprovalProcessID INT)
BEGIN
  SELECT c.ApprovalProcessID, c.Type, c.FirstApprovers AS FirstApproval, c.SecondApprovers AS SecondApproval, c.IsActive,
         c.ModifiedBy, c.ModifiedDateTime
  FROM ApprovalConfiguration c WHERE IFNULL(ApprovalProcessID, 0) = 0 OR c.ApprovalProcessID = ApprovalProcessID
  ORDER BY c.ApprovalProcessID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SaveApprovalConfiguration(IN ApprovalProcessID INT, IN FirstApprovers VARCHAR(500),
  IN SecondApprovers VARCHAR(500), IN LoggedInUserID VARCHAR(50), IN EmpUserID VARCHAR(50))
proc: BEGIN
  IF NOT EXISTS (SELECT 1 FROM ApprovalConfiguration c WHERE c.ApprovalProcessID = ApprovalProcessID) THEN
    SELECT ApprovalProcessID; SELECT 1 AS Status, 'Unknown approval process.' AS ErrMsg; LEAVE proc;
  END IF;
  UPDATE ApprovalConfiguration c SET c.FirstApprovers = FirstApprovers, c.SecondApprovers = SecondApprovers,
    c.ModifiedBy = LoggedInUserID, c.ModifiedDateTime = NOW()
  WHERE c.ApprovalProcessID = ApprovalProcessID;
  SELECT ApprovalProcessID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

-- Travel requests
CREATE VIEW TravelRequestList AS
  SELECT t.TravelRequestID, t.TRNo, t.TRDate, t.TRStatus, s.StatusName, u.EmployeeID,
         CONCAT_WS(' ', e.FirstName, e.LastName) AS EmpName, t.EmpUserID, t.ProjectID, p.ProjectName, t.ClientContactNumber,
         t.FromDate, t.ToDate, t.Destination, t.Purpose, t.ProjectMgrEmpID, t.ProjectMgrEmpID AS ProjectMgrEmployeeID,
         t.OutOfMumbaiTravelCost, t.LocalConveyanceCost, t.FoodCost, t.HotelAccommoCost, t.TotalCost, t.TotalAdvance,
         t.CurrencyCode, t.VoucherNo, t.VoucherDate, t.RejectionRemarks, t.ApprovedBy, t.ApprovedDateTime, t.IsActive,
         t.CreatedDateTime, t.ModifiedDateTime
  FROM TravelRequest t JOIN RequestStatus s ON s.StatusID = t.TRStatus LEFT JOIN Users u ON u.UserID = t.EmpUserID
  LEFT JOIN Employee e ON e.EmployeeID = u.EmployeeID LEFT JOIN Project p ON p.ProjectID = t.ProjectID //

CREATE PROCEDURE GetTravelRequestsByUserID(IN TRID INT, IN UserID VARCHAR(50), IN ProjectID VARCHAR(50),
  IN TRFilterType VARCHAR(20))
BEGIN
  SELECT * FROM TravelRequestList t WHERE t.EmpUserID = UserID AND (IFNULL(TRID, 0) = 0 OR t.TravelRequestID = TRID)
    AND (IFNULL(ProjectID, '') = '' OR t.ProjectID = ProjectID)
    AND (IFNULL(TRFilterType, '') <> 'APPROVED' OR t.TRStatus = 3)
  ORDER BY t.TravelRequestID DESC;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Requests the user approves; status 0 means the submitted ones
CREATE PROCEDURE GetTravelRequestsForApprovalByUserID(IN TRID INT, IN UserID VARCHAR(50), IN TRStatus INT)
BEGIN
  SELECT * FROM TravelRequestList t WHERE IsApprover(1, UserID) AND t.EmpUserID <> UserID
    AND (IFNULL(TRID, 0) = 0 OR t.TravelRequestID = TRID) AND t.TRStatus = IF(IFNULL(TRStatus, 0) = 0, 2, TRStatus)
  ORDER BY t.TravelRequestID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SaveTravelRequest(IN TRID INT, IN ProjectID VARCHAR(50), IN ClientContactNumber VARCHAR(50),
  IN FromDate DATETIME, IN ToDate DATETIME, IN Destination VARCHAR(200), IN Purpose VARCHAR(1000),
  IN ProjectMgrID VARCHAR(50), IN OutOfMumbaiTravelCost DECIMAL(18,2), IN LocalConveyanceCost DECIMAL(18,2),
  IN FoodCost DECIMAL(18,2), IN HotelAccommoCost DECIMAL(18,2), IN TotalCost DECIMAL(18,2), IN EmpUserID VARCHAR(50),
  IN LoggedInUserID VARCHAR(50), IN CurrencyCode VARCHAR(10))
proc: BEGIN
  SET EmpUserID = IFNULL(NULLIF(EmpUserID, ''), LoggedInUserID);
  IF IFNULL(TRID, 0) = 0 THEN
    INSERT INTO TravelRequest (TRDate, EmpUserID, CreatedBy, CreatedDateTime) VALUES (NOW(), EmpUserID, LoggedInUserID, NOW());
    SET TRID = LAST_INSERT_ID();
    UPDATE TravelRequest t SET t.TRNo = CONCAT('TR', LPAD(TRID, 6, '0')) WHERE t.TravelRequestID = TRID;
  ELSEIF NOT EXISTS (SELECT 1 FROM TravelRequest t WHERE t.TravelRequestID = TRID AND t.TRStatus = 1) THEN
    SELECT TRID AS TravelRequestID; SELECT 1 AS Status, 'Only a saved travel request can be changed.' AS ErrMsg; LEAVE proc;
  END IF;
  UPDATE TravelRequest t SET t.ProjectID = ProjectID, t.ClientContactNumber = ClientContactNumber, t.FromDate = FromDate,
    t.ToDate = ToDate, t.Destination = Destination, t.Purpose = Purpose, t.ProjectMgrEmpID = ProjectMgrID,
    t.OutOfMumbaiTravelCost = OutOfMumbaiTravelCost, t.LocalConveyanceCost = LocalConveyanceCost, t.FoodCost = FoodCost,
    t.HotelAccommoCost = HotelAccommoCost, t.TotalCost = TotalCost, t.CurrencyCode = CurrencyCode,
    t.ModifiedBy = LoggedInUserID, t.ModifiedDateTime = NOW()
  WHERE t.TravelRequestID = TRID;
  SELECT t.TravelRequestID, t.TRNo FROM TravelRequest t WHERE t.TravelRequestID = TRID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE SubmitTravelRequest(IN TRID BIGINT, IN LoggedInUserID VARCHAR(50))
BEGIN
  UPDATE TravelRequest t SET t.TRStatus = 2, t.ModifiedBy = LoggedInUserID, t.ModifiedDateTime = NOW()
  WHERE t.TravelRequestID = TRID AND t.TRStatus = 1;
  SELECT TRID AS TravelRequestID, IF(ROW_COUNT() > 0, 0, 1) AS Status,
         IF(ROW_COUNT() > 0, 'Submitted.', 'Only a saved travel request can be submitted.') AS ErrMsg;
END //

CREATE PROCEDURE CancelTravelRequest(IN TRID BIGINT, IN LoggedInUserID VARCHAR(50))
BEGIN
  UPDATE TravelRequest t SET t.TRStatus = 5, t.ModifiedBy = LoggedInUserID, t.ModifiedDateTime = NOW()
  WHERE t.TravelRequestID = TRID AND t.TRStatus IN (1, 2);
  SELECT TRID AS TravelRequestID, IF(ROW_COUNT() > 0, 0, 1) AS Status,
         IF(ROW_COUNT() > 0, 'Cancelled.', 'Only a saved or submitted travel request can be cancelled.') AS ErrMsg;
END //

CREATE PROCEDURE ApproveRejectTravelRequest(IN TRID BIGINT, IN LoggedInUserID VARCHAR(50), IN TRStatus INT,
  IN RejectionRemarks VARCHAR(1000))
proc: BEGIN
  IF NOT IsApprover(1, LoggedInUserID) OR TRStatus NOT IN (3, 4)
     OR NOT EXISTS (SELECT 1 FROM TravelRequest t WHERE t.TravelRequestID = TRID AND t.TRStatus = 2) THEN
    SELECT TRID AS TravelRequestID; SELECT 1 AS Status, 'Only an approver can approve or reject a submitted request.' AS ErrMsg;
    LEAVE proc;
  END IF;
  UPDATE TravelRequest t SET t.TRStatus = TRStatus, t.RejectionRemarks = NULLIF(RejectionRemarks, ''),
    t.ApprovedBy = LoggedInUserID, t.ApprovedDateTime = NOW()
  WHERE t.TravelRequestID = TRID;
  SELECT TRID AS TravelRequestID, TRStatus;
  SELECT 0 AS Status, IF(TRStatus = 3, 'Approved.', 'Rejected.') AS ErrMsg;
END //

-- Expense requests and their lines
CREATE VIEW ExpenseRequestList AS
  SELECT r.ExpenseRequestID, r.ERNo, r.ERDate, r.ERStatus, s.StatusName, u.EmployeeID,
         CONCAT_WS(' ', e.FirstName, e.LastName) AS EmpName, r.EmpUserID, r.CurrencyCode, r.FromDate, r.ToDate,
         r.TotalExpense, r.NetPayable, r.RejectionRemarks, r.ApproxPaymentDate, r.AccountsPaymentDate, r.DataSentToNAV,
         r.ApprovedBy, r.ApprovedDateTime, r.CreatedDateTime, r.ModifiedDateTime
  FROM ExpenseRequest r JOIN RequestStatus s ON s.StatusID = r.ERStatus LEFT JOIN Users u ON u.UserID = r.EmpUserID
  LEFT JOIN Employee e ON e.EmployeeID = u.EmployeeID //

CREATE PROCEDURE GetExpenseRequestsByUserID(IN ERID INT, IN UserID VARCHAR(50))
BEGIN
  SELECT * FROM ExpenseRequestList r WHERE r.EmpUserID = UserID AND (IFNULL(ERID, 0) = 0 OR r.ExpenseRequestID = ERID)
  ORDER BY r.ExpenseRequestID DESC;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE GetExpenseRequestsForApprovalByUserID(IN ERID INT, IN UserID VARCHAR(50), IN ERStatus INT)
BEGIN
  SELECT * FROM ExpenseRequestList r WHERE IsApprover(2, UserID) AND r.EmpUserID <> UserID
    AND (IFNULL(ERID, 0) = 0 OR r.ExpenseRequestID = ERID) AND r.ERStatus = IF(IFNULL(ERStatus, 0) = 0, 2, ERStatus)
  ORDER BY r.ExpenseRequestID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SaveExpenseRequest(IN ERID INT, IN ERDate DATETIME, IN EmpUserID VARCHAR(50), IN CurrencyCode VARCHAR(10),
  IN FromDate DATETIME, IN ToDate DATETIME, IN LoggedInUserID VARCHAR(50))
proc: BEGIN
  SET EmpUserID = IFNULL(NULLIF(EmpUserID, ''), LoggedInUserID);
  IF NOT EXISTS (SELECT 1 FROM Currency c WHERE c.CurrencyCode = CurrencyCode) THEN
    SELECT ERID AS ExpenseRequestID; SELECT 1 AS Status, 'Unknown currency.' AS ErrMsg; LEAVE proc;
  END IF;
  IF IFNULL(ERID, 0) = 0 THEN
    INSERT INTO ExpenseRequest (EmpUserID, CreatedBy, CreatedDateTime) VALUES (EmpUserID, LoggedInUserID, NOW());
    SET ERID = LAST_INSERT_ID();
    UPDATE ExpenseRequest r SET r.ERNo = CONCAT('ER', LPAD(ERID, 6, '0')) WHERE r.ExpenseRequestID = ERID;
  ELSEIF NOT EXISTS (SELECT 1 FROM ExpenseRequest r WHERE r.ExpenseRequestID = ERID AND r.ERStatus = 1) THEN
    SELECT ERID AS ExpenseRequestID; SELECT 1 AS Status, 'Only a saved expense request can be changed.' AS ErrMsg; LEAVE proc;
  END IF;
  UPDATE ExpenseRequest r SET r.ERDate = IFNULL(ERDate, CURDATE()), r.CurrencyCode = CurrencyCode, r.FromDate = FromDate,
    r.ToDate = ToDate, r.ModifiedBy = LoggedInUserID, r.ModifiedDateTime = NOW()
  WHERE r.ExpenseRequestID = ERID;
  SELECT r.ExpenseRequestID, r.ERNo FROM ExpenseRequest r WHERE r.ExpenseRequestID = ERID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

-- The user's last expense request in the currency, and the balance of its advances less expenses
CREATE PROCEDURE GetLastExpenseRequestInfo(IN CurrencyCode VARCHAR(10), IN LoggedInUserID VARCHAR(50))
BEGIN
  SELECT r.ExpenseRequestID, r.ERNo, r.ERDate, r.ERStatus, r.StatusName, r.FromDate, r.ToDate, r.TotalExpense,
         (SELECT IFNULL(SUM(IF(a.Type LIKE 'A%', a.Amount, -a.Amount)), 0) FROM AdvanceExpenseTransaction a
          WHERE a.EmpUserID = LoggedInUserID AND a.CurrencyCode = CurrencyCode) AS AdvanceBalance
  FROM ExpenseRequestList r WHERE r.EmpUserID = LoggedInUserID AND r.CurrencyCode = CurrencyCode
  ORDER BY r.ExpenseRequestID DESC LIMIT 1;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- The expense types with the rates of the currency
CREATE PROCEDURE GetExpenseTypes(IN ExpenseTypeCode VARCHAR(20), IN CurrencyCode VARCHAR(10), IN LoggedInUserID VARCHAR(50))
BEGIN
  SELECT t.ExpenseTypeCode, t.ExpenseTypeDesc, t.ExpenseTypeCategory, t.SortOrder, c.CurrencyCode, c.RatePerKM,
         c.RatePerKMBike, c.LunchPerPerson, c.SnacksPerPerson, c.DinnerPerPerson, c.MinAmtForOtherRemarksReqd
  FROM ExpenseType t JOIN Currency c ON c.CurrencyCode = CurrencyCode
  WHERE IFNULL(ExpenseTypeCode, '') = '' OR t.ExpenseTypeCode = ExpenseTypeCode ORDER BY t.SortOrder, t.ExpenseTypeCode;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- A user may add an expense request while none of theirs is still saved and unsubmitted
CREATE PROCEDURE CheckAddExpReqValidation(IN UserID VARCHAR(50))
BEGIN
  DECLARE vOpen VARCHAR(20) DEFAULT (SELECT MIN(r.ERNo) FROM ExpenseRequest r WHERE r.EmpUserID = UserID AND r.ERStatus = 1);
  SELECT UserID, vOpen IS NULL AS AllowAdd;
  SELECT IF(vOpen IS NULL, 0, 1) AS Status,
         IF(vOpen IS NULL, '', CONCAT('Expense request ', vOpen, ' is not submitted yet.')) AS ErrMsg;
END //

CREATE PROCEDURE SubmitExpenseRequest(IN ERID BIGINT, IN LoggedInUserID VARCHAR(50))
BEGIN
  UPDATE ExpenseRequest r SET r.ERStatus = 2, r.ModifiedBy = LoggedInUserID, r.ModifiedDateTime = NOW()
  WHERE r.ExpenseRequestID = ERID AND r.ERStatus = 1
    AND EXISTS (SELECT 1 FROM ExpenseRequestLine l WHERE l.ExpenseRequestID = ERID);
  SELECT ERID AS ExpenseRequestID, IF(ROW_COUNT() > 0, 0, 1) AS Status,
         IF(ROW_COUNT() > 0, 'Submitted.', 'Only a saved expense request with lines can be submitted.') AS ErrMsg;
END //

CREATE PROCEDURE CancelExpenseRequest(IN ERID BIGINT, IN LoggedInUserID VARCHAR(50))
BEGIN
  UPDATE ExpenseRequest r SET r.ERStatus = 5, r.ModifiedBy = LoggedInUserID, r.ModifiedDateTime = NOW()
  WHERE r.ExpenseRequestID = ERID AND r.ERStatus IN (1, 2);
  SELECT ERID AS ExpenseRequestID, IF(ROW_COUNT() > 0, 0, 1) AS Status,
         IF(ROW_COUNT() > 0, 'Cancelled.', 'Only a saved or submitted expense request can be cancelled.') AS ErrMsg;
END //

-- On approval the payment is due after the currency's ApproxPayInDays.
CREATE PROCEDURE ApproveRejectExpenseRequest(IN ERID BIGINT, IN LoggedInUserID VARCHAR(50), IN ERStatus INT,
  IN RejectionRemarks VARCHAR(1000), IN ERDetailsIDs TEXT, IN ERTravelTypes TEXT)
proc: BEGIN
  IF NOT IsApprover(2, LoggedInUserID) OR ERStatus NOT IN (3, 4)
     OR NOT EXISTS (SELECT 1 FROM ExpenseRequest r WHERE r.ExpenseRequestID = ERID AND r.ERStatus = 2) THEN
    SELECT ERID AS ExpenseRequestID; SELECT 1 AS Status, 'Only an approver can approve or reject a submitted request.' AS ErrMsg;
    LEAVE proc;
  END IF;
  UPDATE ExpenseRequest r JOIN Currency c ON c.CurrencyCode = r.CurrencyCode
  SET r.ERStatus = ERStatus, r.RejectionRemarks = NULLIF(RejectionRemarks, ''), r.ApprovedBy = LoggedInUserID,
    r.ApprovedDateTime = NOW(), r.ApproxPaymentDate = IF(ERStatus = 3, CURDATE() + INTERVAL c.ApproxPayInDays DAY, NULL)
  WHERE r.ExpenseRequestID = ERID;
  SELECT ERID AS ExpenseRequestID, ERStatus;
  SELECT 0 AS Status, IF(ERStatus = 3, 'Approved.', 'Rejected.') AS ErrMsg;
END //

CREATE PROCEDURE GetExpenseRequestLines(IN ERID INT, IN LoggedInUserID VARCHAR(50))
BEGIN
  SELECT l.ERDetailsID, l.ExpenseRequestID, l.`Date`, l.ProjectID, p.ProjectName, l.Product, l.ExpenseTypeCode,
         t.ExpenseTypeDesc, l.ExpenseDetails, l.KMorPersons, l.RatePerKM, l.Amount, l.EligibleAmount, l.Attachment,
         l.Amount AS TotalCost, l.OtherRemarks, l.TravelType, r.CurrencyCode, l.DataSentToNAV, p.NAVProjectDimCode,
         pr.NAVProductDimCode, r.ERStatus
  FROM ExpenseRequestLine l JOIN ExpenseRequest r ON r.ExpenseRequestID = l.ExpenseRequestID
  LEFT JOIN Project p ON p.ProjectID = l.ProjectID LEFT JOIN Product pr ON pr.ProductName = l.Product
  LEFT JOIN ExpenseType t ON t.ExpenseTypeCode = l.ExpenseTypeCode
  WHERE l.ExpenseRequestID = ERID ORDER BY l.`Date`, l.ERDetailsID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE UpdateExpenseRequestTotals(IN pERID INT)
  UPDATE ExpenseRequest r SET r.TotalExpense = (SELECT IFNULL(SUM(l.Amount), 0) FROM ExpenseRequestLine l WHERE l.ExpenseRequestID = pERID),
    r.NetPayable = (SELECT IFNULL(SUM(l.EligibleAmount), 0) FROM ExpenseRequestLine l WHERE l.ExpenseRequestID = pERID)
  WHERE r.ExpenseRequestID = pERID //

-- A line of a saved request: inserted when ERDetailsID is 0, else updated. Count is text: the caller joins the
-- counts of a list into it.
CREATE PROCEDURE SaveERLine(IN RecMode VARCHAR(20), IN ERDetailsID BIGINT, IN ERID INT, IN `Date` DATETIME,
  IN ProjectID VARCHAR(50), IN Product VARCHAR(100), IN ExpenseTypeCode VARCHAR(20), IN ExpenseDetails VARCHAR(1000),
  IN KMorPersons INT, IN RatePerKM DECIMAL(18,2), IN Amount DECIMAL(18,2), IN EligibleAmount DECIMAL(18,2),
  IN Attachment INT, IN OtherRemarks VARCHAR(1000), IN TravelType INT, IN ModifiedBy VARCHAR(50))
proc: BEGIN
  IF NOT EXISTS (SELECT 1 FROM ExpenseRequest r WHERE r.ExpenseRequestID = ERID AND r.ERStatus = 1) THEN
    SELECT CAST('0' AS CHAR(1000)) AS Count; SELECT 1 AS Status, 'Lines can be saved only on a saved request.' AS ErrMsg;
    LEAVE proc;
  END IF;
  IF IFNULL(ERDetailsID, 0) = 0 THEN
    INSERT INTO ExpenseRequestLine (ExpenseRequestID) VALUES (ERID);
    SET ERDetailsID = LAST_INSERT_ID();
  END IF;
  UPDATE ExpenseRequestLine l SET l.`Date` = `Date`, l.ProjectID = ProjectID, l.Product = Product,
    l.ExpenseTypeCode = ExpenseTypeCode, l.ExpenseDetails = ExpenseDetails, l.KMorPersons = KMorPersons,
    l.RatePerKM = RatePerKM, l.Amount = Amount, l.EligibleAmount = EligibleAmount, l.Attachment = Attachment,
    l.OtherRemarks = OtherRemarks, l.TravelType = TravelType, l.ModifiedBy = ModifiedBy, l.ModifiedDateTime = NOW()
  WHERE l.ERDetailsID = ERDetailsID AND l.ExpenseRequestID = ERID;
  CALL UpdateExpenseRequestTotals(ERID);
  SELECT CAST('1' AS CHAR(1000)) AS Count;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteERLine(IN ERDetailsID BIGINT, IN ERID INT, IN LoggedInUserID VARCHAR(50), IN ERStatus INT)
BEGIN
  DECLARE vRows INT;
  DELETE l FROM ExpenseRequestLine l JOIN ExpenseRequest r ON r.ExpenseRequestID = l.ExpenseRequestID
  WHERE l.ERDetailsID = ERDetailsID AND l.ExpenseRequestID = ERID AND r.ERStatus = 1;
  SET vRows = ROW_COUNT();
  CALL UpdateExpenseRequestTotals(ERID);
  SELECT IF(vRows > 0, 0, 1) AS Status, IF(vRows > 0, 'Deleted.', 'Only a line of a saved request can be deleted.') AS ErrMsg;
END //

-- Advances (type A...) and expenses of an employee, with the running balance per currency
CREATE PROCEDURE GetAdvExpTransByUserID(IN AdvExpTransID INT, IN UserID VARCHAR(50), IN Type VARCHAR(10),
  IN ForEmpUserID VARCHAR(50))
BEGIN
  SELECT * FROM (
    SELECT a.AdvExpTransID, a.`Date`, a.Type, a.EmpUserID AS EmpID, a.Amount, a.CurrencyCode, a.Description, a.RefNo,
           a.RefDate, a.CreatedBy, a.CreatedDateTime,
           SUM(IF(a.Type LIKE 'A%', a.Amount, -a.Amount)) OVER (PARTITION BY a.CurrencyCode ORDER BY a.`Date`, a.AdvExpTransID) AS Balance
    FROM AdvanceExpenseTransaction a WHERE a.EmpUserID = IFNULL(NULLIF(ForEmpUserID, ''), UserID)) t
  WHERE (IFNULL(AdvExpTransID, 0) = 0 OR t.AdvExpTransID = AdvExpTransID) AND (IFNULL(Type, '') = '' OR t.Type = Type)
  ORDER BY t.CurrencyCode, t.`Date`, t.AdvExpTransID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SaveAdvExpTrans(IN AdvExpTransID INT, IN Description VARCHAR(500), IN `Date` DATETIME,
  IN EmpUserID VARCHAR(50), IN Type VARCHAR(10), IN Amount DECIMAL(18,2), IN LoggedInUserID VARCHAR(50),
  IN CurrencyCode VARCHAR(10))
proc: BEGIN
  IF NOT EXISTS (SELECT 1 FROM Users u WHERE u.UserID = EmpUserID) OR IFNULL(Type, '') = '' THEN
    SELECT AdvExpTransID; SELECT 1 AS Status, 'A known employee user and a type are required.' AS ErrMsg; LEAVE proc;
  END IF;
  IF IFNULL(AdvExpTransID, 0) = 0 THEN
    INSERT INTO AdvanceExpenseTransaction (EmpUserID, Type, CreatedBy, CreatedDateTime) VALUES (EmpUserID, Type, LoggedInUserID, NOW());
    SET AdvExpTransID = LAST_INSERT_ID();
  END IF;
  UPDATE AdvanceExpenseTransaction a SET a.Description = Description, a.`Date` = IFNULL(`Date`, CURDATE()),
    a.EmpUserID = EmpUserID, a.Type = Type, a.Amount = Amount, a.CurrencyCode = CurrencyCode
  WHERE a.AdvExpTransID = AdvExpTransID;
  SELECT AdvExpTransID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

DELIMITER ;

-- Comp-off requests, leave transactions and generation, leave requests, balances and reports
DELIMITER //

CREATE VIEW CompOffRequestList AS
  SELECT c.CompOffRequestID, c.CONo, c.COReqDate, c.COStatus, s.StatusName, u.EmployeeID,
         CONCAT_WS(' ', e.FirstName, e.LastName) AS EmpName, c.EmpUserID, c.ProjectMgrEmpID,
         c.ProjectMgrEmpID AS ProjectMgrEmployeeID, c.CODate, c.HoursWorked, c.CompOffEarned, c.Remarks,
         c.RejectionRemarks, c.ApprovedBy, c.ApprovedDateTime, c.IsActive, c.CreatedDateTime, c.ModifiedDateTime
  FROM CompOffRequest c JOIN RequestStatus s ON s.StatusID = c.COStatus LEFT JOIN Users u ON u.UserID = c.EmpUserID
  LEFT JOIN Employee e ON e.EmployeeID = u.EmployeeID //

CREATE PROCEDURE GetCompOffRequestsByUserID(IN COID INT, IN UserID VARCHAR(50))
BEGIN
  SELECT * FROM CompOffRequestList c WHERE c.EmpUserID = UserID AND (IFNULL(COID, 0) = 0 OR c.CompOffRequestID = COID)
  ORDER BY c.CompOffRequestID DESC;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE GetCompOffRequestsForApprovalByUserID(IN COID INT, IN UserID VARCHAR(50), IN COStatus INT)
BEGIN
  SELECT * FROM CompOffRequestList c WHERE IsApprover(3, UserID) AND c.EmpUserID <> UserID
    AND (IFNULL(COID, 0) = 0 OR c.CompOffRequestID = COID) AND c.COStatus = IF(IFNULL(COStatus, 0) = 0, 2, COStatus)
  ORDER BY c.CompOffRequestID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- The comp-off earned is a full day from MinHoursForFullCompOff hours worked, half a day from MinHoursForHalfCompOff.
CREATE PROCEDURE SaveCompOffRequest(IN COID INT, IN CODate DATETIME, IN Remarks VARCHAR(1000), IN ProjectMgrID VARCHAR(50),
  IN HoursWorked DECIMAL(5,2), IN EmpUserID VARCHAR(50), IN LoggedInUserID VARCHAR(50))
proc: BEGIN
  DECLARE vEarned DECIMAL(4,2) DEFAULT (SELECT CASE WHEN HoursWorked >= s.MinHoursForFullCompOff THEN 1
    WHEN HoursWorked >= s.MinHoursForHalfCompOff THEN 0.5 ELSE 0 END FROM AppSettings s WHERE s.SettingsID = 1);
  SET EmpUserID = IFNULL(NULLIF(EmpUserID, ''), LoggedInUserID);
  IF IFNULL(COID, 0) = 0 THEN
    INSERT INTO CompOffRequest (COReqDate, EmpUserID, CreatedBy, CreatedDateTime) VALUES (NOW(), EmpUserID, LoggedInUserID, NOW());
    SET COID = LAST_INSERT_ID();
    UPDATE CompOffRequest c SET c.CONo = CONCAT('CO', LPAD(COID, 6, '0')) WHERE c.CompOffRequestID = COID;
  ELSEIF NOT EXISTS (SELECT 1 FROM CompOffRequest c WHERE c.CompOffRequestID = COID AND c.COStatus = 1) THEN
    SELECT COID AS CompOffRequestID; SELECT 1 AS Status, 'Only a saved comp-off request can be changed.' AS ErrMsg; LEAVE proc;
  END IF;
  UPDATE CompOffRequest c SET c.CODate = CODate, c.Remarks = Remarks, c.ProjectMgrEmpID = ProjectMgrID,
    c.HoursWorked = HoursWorked, c.CompOffEarned = vEarned, c.ModifiedBy = LoggedInUserID, c.ModifiedDateTime = NOW()
  WHERE c.CompOffRequestID = COID;
  SELECT c.CompOffRequestID, c.CONo, c.CompOffEarned FROM CompOffRequest c WHERE c.CompOffRequestID = COID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE SubmitCompOffRequest(IN COID BIGINT, IN LoggedInUserID VARCHAR(50))
BEGIN
  UPDATE CompOffRequest c SET c.COStatus = 2, c.ModifiedBy = LoggedInUserID, c.ModifiedDateTime = NOW()
  WHERE c.CompOffRequestID = COID AND c.COStatus = 1;
  SELECT COID AS CompOffRequestID, IF(ROW_COUNT() > 0, 0, 1) AS Status,
         IF(ROW_COUNT() > 0, 'Submitted.', 'Only a saved comp-off request can be submitted.') AS ErrMsg;
END //

CREATE PROCEDURE CancelCompOffRequest(IN COID BIGINT, IN LoggedInUserID VARCHAR(50))
BEGIN
  UPDATE CompOffRequest c SET c.COStatus = 5, c.ModifiedBy = LoggedInUserID, c.ModifiedDateTime = NOW()
  WHERE c.CompOffRequestID = COID AND c.COStatus IN (1, 2);
  SELECT COID AS CompOffRequestID, IF(ROW_COUNT() > 0, 0, 1) AS Status,
         IF(ROW_COUNT() > 0, 'Cancelled.', 'Only a saved or submitted comp-off request can be cancelled.') AS ErrMsg;
END //

-- An approved comp-off credits the comp-off earned to the employee's COFF leave.
CREATE PROCEDURE ApproveRejectCompOffRequest(IN COID BIGINT, IN LoggedInUserID VARCHAR(50), IN COStatus INT,
  IN RejectionRemarks VARCHAR(1000))
proc: BEGIN
  IF NOT IsApprover(3, LoggedInUserID) OR COStatus NOT IN (3, 4)
     OR NOT EXISTS (SELECT 1 FROM CompOffRequest c WHERE c.CompOffRequestID = COID AND c.COStatus = 2) THEN
    SELECT COID AS CompOffRequestID; SELECT 1 AS Status, 'Only an approver can approve or reject a submitted request.' AS ErrMsg;
    LEAVE proc;
  END IF;
  UPDATE CompOffRequest c SET c.COStatus = COStatus, c.RejectionRemarks = NULLIF(RejectionRemarks, ''),
    c.ApprovedBy = LoggedInUserID, c.ApprovedDateTime = NOW()
  WHERE c.CompOffRequestID = COID;
  IF COStatus = 3 THEN
    INSERT INTO LeaveTransaction (`Date`, LeaveTypeCode, EmpUserID, Days, Description, RefNo, RefDate, CreatedBy, CreatedDateTime)
    SELECT c.CODate, 'COFF', c.EmpUserID, c.CompOffEarned, 'Comp-off', c.CONo, c.CODate, LoggedInUserID, NOW()
    FROM CompOffRequest c WHERE c.CompOffRequestID = COID AND c.CompOffEarned > 0;
  END IF;
  SELECT COID AS CompOffRequestID, COStatus;
  SELECT 0 AS Status, IF(COStatus = 3, 'Approved.', 'Rejected.') AS ErrMsg;
END //

-- Leave transactions
CREATE PROCEDURE GetLeaveTransByUserID(IN LeaveTransID INT, IN UserID VARCHAR(50), IN Type VARCHAR(10),
  IN ForEmpUserID VARCHAR(50))
BEGIN
  SELECT t.LeaveTransID, t.`Date`, t.LeaveTypeCode, lt.LeaveTypeDesc, t.EmpUserID AS EmpID, t.Days, t.Description, t.RefNo,
         t.RefDate, t.AdjustInSalary, t.CreatedBy, t.CreatedDateTime
  FROM LeaveTransaction t JOIN LeaveType lt ON lt.LeaveTypeCode = t.LeaveTypeCode
  WHERE t.EmpUserID = IFNULL(NULLIF(ForEmpUserID, ''), UserID) AND (IFNULL(LeaveTransID, 0) = 0 OR t.LeaveTransID = LeaveTransID)
    AND (IFNULL(Type, '') = '' OR t.LeaveTypeCode = Type)
  ORDER BY t.`Date`, t.LeaveTransID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SaveLeaveTrans(IN LeaveTransID INT, IN Description VARCHAR(500), IN `Date` DATETIME,
  IN EmpUserID VARCHAR(50), IN Type VARCHAR(10), IN Days DECIMAL(6,2), IN LoggedInUserID VARCHAR(50), IN AdjustInSalary INT)
proc: BEGIN
  IF NOT EXISTS (SELECT 1 FROM Users u WHERE u.UserID = EmpUserID)
     OR NOT EXISTS (SELECT 1 FROM LeaveType lt WHERE lt.LeaveTypeCode = Type) THEN
    SELECT LeaveTransID; SELECT 1 AS Status, 'A known employee user and leave type are required.' AS ErrMsg; LEAVE proc;
  END IF;
  IF IFNULL(LeaveTransID, 0) = 0 THEN
    INSERT INTO LeaveTransaction (`Date`, LeaveTypeCode, EmpUserID, Days, CreatedBy, CreatedDateTime)
    VALUES (CURDATE(), Type, EmpUserID, 0, LoggedInUserID, NOW());
    SET LeaveTransID = LAST_INSERT_ID();
  END IF;
  UPDATE LeaveTransaction t SET t.`Date` = IF(`Date` >= '1900-01-01', `Date`, CURDATE()), t.LeaveTypeCode = Type, t.EmpUserID = EmpUserID,
    t.Days = Days, t.Description = Description, t.AdjustInSalary = AdjustInSalary
  WHERE t.LeaveTransID = LeaveTransID;
  SELECT LeaveTransID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteLeaveTrans(IN LeaveTransID INT, IN LoggedInUserID VARCHAR(50))
BEGIN
  DELETE g FROM LeaveGeneration g WHERE g.LeaveTransID = LeaveTransID;
  DELETE t FROM LeaveTransaction t WHERE t.LeaveTransID = LeaveTransID;
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Status, IF(ROW_COUNT() > 0, 'Deleted.', 'Leave transaction not found.') AS ErrMsg;
END //

-- Credits the leave type's amount per month of the application settings (CL and SL) to each listed employee user
-- over the period; a period that overlaps one already generated for the same type and employee is refused.
CREATE PROCEDURE GenerateLeaves(IN FromDate DATETIME, IN ToDate DATETIME, IN EmpID TEXT, IN Type VARCHAR(10),
  IN Description VARCHAR(500), IN LoggedInUserID VARCHAR(50))
proc: BEGIN
  DECLARE vPerMonth DECIMAL(5,2) DEFAULT (SELECT CASE Type WHEN 'CL' THEN s.CLPerMonth WHEN 'SL' THEN s.SLPerMonth END
    FROM AppSettings s WHERE s.SettingsID = 1);
  DECLARE vMonths INT DEFAULT TIMESTAMPDIFF(MONTH, DATE(FromDate), DATE(ToDate) + INTERVAL 1 DAY);
  DECLARE vTaken TEXT DEFAULT (SELECT GROUP_CONCAT(DISTINCT g.EmpUserID) FROM LeaveGeneration g
    WHERE FIND_IN_SET(g.EmpUserID, REPLACE(EmpID, ' ', '')) > 0 AND g.LeaveTypeCode = Type
      AND g.FromDate <= DATE(ToDate) AND g.ToDate >= DATE(FromDate));
  IF IFNULL(vPerMonth, 0) = 0 OR IFNULL(vMonths, 0) < 1 THEN
    SELECT 0 AS Generated; SELECT 1 AS Status, 'Leaves are generated for CL or SL with a monthly amount, over a month or more.' AS ErrMsg;
    LEAVE proc;
  END IF;
  IF vTaken IS NOT NULL THEN
    SELECT 0 AS Generated; SELECT 2 AS Status, CONCAT('Leaves were already generated for this period: ', vTaken) AS ErrMsg;
    LEAVE proc;
  END IF;
  INSERT INTO LeaveTransaction (`Date`, LeaveTypeCode, EmpUserID, Days, Description, RefNo, RefDate, CreatedBy, CreatedDateTime)
  SELECT DATE(FromDate), Type, u.UserID, vPerMonth * vMonths, Description, 'GEN', DATE(FromDate), LoggedInUserID, NOW()
  FROM Users u WHERE FIND_IN_SET(u.UserID, REPLACE(EmpID, ' ', '')) > 0;
  INSERT INTO LeaveGeneration (EmpUserID, LeaveTypeCode, FromDate, ToDate, LeaveTransID, Description, GeneratedBy, GeneratedDateTime)
  SELECT t.EmpUserID, Type, DATE(FromDate), DATE(ToDate), t.LeaveTransID, Description, LoggedInUserID, NOW()
  FROM LeaveTransaction t WHERE t.RefNo = 'GEN' AND t.LeaveTypeCode = Type AND t.RefDate = DATE(FromDate)
    AND FIND_IN_SET(t.EmpUserID, REPLACE(EmpID, ' ', '')) > 0
    AND NOT EXISTS (SELECT 1 FROM LeaveGeneration g WHERE g.LeaveTransID = t.LeaveTransID);
  SELECT ROW_COUNT() AS Generated;
  SELECT 0 AS Status, 'Generated.' AS ErrMsg;
END //

CREATE PROCEDURE GetLeaveTypes(IN LeaveTypeCode VARCHAR(10))
BEGIN
  SELECT lt.LeaveTypeCode, lt.LeaveTypeDesc FROM LeaveType lt
  WHERE IFNULL(LeaveTypeCode, '') = '' OR lt.LeaveTypeCode = LeaveTypeCode ORDER BY lt.LeaveTypeCode;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Days of approved leave by type and date, from both kinds of request lines
CREATE VIEW LeaveTaken AS
  SELECT r.EmpUserID, l.LeaveTypeCode, IFNULL(l.FromDate, l.LineDate) AS TakenDate, l.NoOfDays AS Days
  FROM LeaveRequestLine l JOIN LeaveRequest r ON r.LeaveRequestID = l.LeaveRequestID
  WHERE r.LRStatus = 3 AND l.LeaveTypeCode IS NOT NULL
  UNION ALL
  SELECT r.EmpUserID, lt.LeaveTypeCode, l.LineDate,
         CASE lt.LeaveTypeCode WHEN 'CL' THEN l.CL WHEN 'SL' THEN l.SL WHEN 'COFF' THEN l.COFF WHEN 'LOP' THEN l.LOP END
  FROM LeaveRequestLine l JOIN LeaveRequest r ON r.LeaveRequestID = l.LeaveRequestID
  JOIN LeaveType lt ON lt.LeaveTypeCode IN ('CL', 'SL', 'COFF', 'LOP')
  WHERE r.LRStatus = 3 AND l.LeaveTypeCode IS NULL //

-- Balance per type as on a date (today when none): credits less debits (leave transactions) less approved leave
CREATE PROCEDURE LeaveBalanceRows(IN pEmpUserID VARCHAR(50), IN pAsOnDate DATE)
  SELECT u.UserID AS EmpUserID, u.EmployeeID, CONCAT_WS(' ', e.FirstName, e.LastName) AS EmpName, lt.LeaveTypeCode,
         lt.LeaveTypeDesc, IFNULL(tr.Credited, 0) AS Credited, IFNULL(tr.Debited, 0) AS Debited,
         IFNULL(tk.Availed, 0) AS Availed, IFNULL(tr.Credited, 0) - IFNULL(tr.Debited, 0) - IFNULL(tk.Availed, 0) AS Balance
  FROM Users u JOIN Employee e ON e.EmployeeID = u.EmployeeID CROSS JOIN LeaveType lt
  LEFT JOIN (SELECT t.EmpUserID, t.LeaveTypeCode, SUM(GREATEST(t.Days, 0)) AS Credited, SUM(GREATEST(-t.Days, 0)) AS Debited
             FROM LeaveTransaction t WHERE t.`Date` <= pAsOnDate GROUP BY t.EmpUserID, t.LeaveTypeCode) tr
    ON tr.EmpUserID = u.UserID AND tr.LeaveTypeCode = lt.LeaveTypeCode
  LEFT JOIN (SELECT k.EmpUserID, k.LeaveTypeCode, SUM(k.Days) AS Availed FROM LeaveTaken k
             WHERE k.TakenDate <= pAsOnDate GROUP BY k.EmpUserID, k.LeaveTypeCode) tk
    ON tk.EmpUserID = u.UserID AND tk.LeaveTypeCode = lt.LeaveTypeCode
  WHERE IFNULL(pEmpUserID, '') = '' OR u.UserID = pEmpUserID
  ORDER BY u.UserID, lt.LeaveTypeCode //

CREATE PROCEDURE GetLeaveBalances(IN EmpUserID VARCHAR(50), IN LoggedInUserID VARCHAR(50), IN AsOnDate DATETIME)
BEGIN
  CALL LeaveBalanceRows(IFNULL(NULLIF(EmpUserID, ''), LoggedInUserID), IFNULL(DATE(AsOnDate), CURDATE()));
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- Leave requests
CREATE VIEW LeaveRequestList AS
  SELECT r.LeaveRequestID, r.LRNo, r.LRDate, r.LRStatus, s.StatusName, u.EmployeeID,
         CONCAT_WS(' ', e.FirstName, e.LastName) AS EmpName, r.EmpUserID, r.ProjectMgrUserID, r.FromDate, r.ToDate,
         r.Purpose, r.NoOfDaysLeave, r.RejectionRemarks, r.ApprovedBy, r.ApprovedDateTime, r.CreatedDateTime, r.ModifiedDateTime
  FROM LeaveRequest r JOIN RequestStatus s ON s.StatusID = r.LRStatus LEFT JOIN Users u ON u.UserID = r.EmpUserID
  LEFT JOIN Employee e ON e.EmployeeID = u.EmployeeID //

CREATE PROCEDURE GetLeaveRequestsByUserID(IN LRID INT, IN UserID VARCHAR(50))
BEGIN
  SELECT * FROM LeaveRequestList r WHERE r.EmpUserID = UserID AND (IFNULL(LRID, 0) = 0 OR r.LeaveRequestID = LRID)
  ORDER BY r.LeaveRequestID DESC;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE GetLeaveRequestsForApprovalByUserID(IN LRID INT, IN UserID VARCHAR(50), IN LRStatus INT)
BEGIN
  SELECT * FROM LeaveRequestList r WHERE IsApprover(4, UserID) AND r.EmpUserID <> UserID
    AND (IFNULL(LRID, 0) = 0 OR r.LeaveRequestID = LRID) AND r.LRStatus = IF(IFNULL(LRStatus, 0) = 0, 2, LRStatus)
  ORDER BY r.LeaveRequestID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- The header of a request; its lines follow through SaveLRLineNew, so a saved request's lines are replaced.
CREATE PROCEDURE SaveLeaveRequestNew(IN LRID INT, IN LRDate DATETIME, IN ProjectMgrID VARCHAR(50), IN EmpUserID VARCHAR(50),
  IN LoggedInUserID VARCHAR(50), IN FromDate DATETIME, IN ToDate DATETIME, IN Purpose VARCHAR(1000), IN NoOfDays DECIMAL(5,1))
proc: BEGIN
  SET EmpUserID = IFNULL(NULLIF(EmpUserID, ''), LoggedInUserID);
  IF FromDate < '1900-01-01' OR ToDate < FromDate THEN
    SELECT LRID AS NewLRID; SELECT 1 AS Status, 'A leave request needs its dates.' AS ErrMsg; LEAVE proc;
  END IF;
  IF IFNULL(LRID, 0) = 0 THEN
    INSERT INTO LeaveRequest (EmpUserID, CreatedBy, CreatedDateTime) VALUES (EmpUserID, LoggedInUserID, NOW());
    SET LRID = LAST_INSERT_ID();
    UPDATE LeaveRequest r SET r.LRNo = CONCAT('LR', LPAD(LRID, 6, '0')) WHERE r.LeaveRequestID = LRID;
  ELSEIF NOT EXISTS (SELECT 1 FROM LeaveRequest r WHERE r.LeaveRequestID = LRID AND r.LRStatus = 1) THEN
    SELECT LRID AS NewLRID; SELECT 1 AS Status, 'Only a saved leave request can be changed.' AS ErrMsg; LEAVE proc;
  ELSE
    DELETE l FROM LeaveRequestLine l WHERE l.LeaveRequestID = LRID;
  END IF;
  UPDATE LeaveRequest r SET r.LRDate = IFNULL(LRDate, CURDATE()), r.ProjectMgrUserID = ProjectMgrID, r.FromDate = FromDate,
    r.ToDate = ToDate, r.Purpose = Purpose, r.NoOfDaysLeave = NoOfDays, r.ModifiedBy = LoggedInUserID, r.ModifiedDateTime = NOW()
  WHERE r.LeaveRequestID = LRID;
  SELECT LRID AS NewLRID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

-- One day of a request split over the leave types. Count, Msg and Flag are text: the caller joins those of a list.
CREATE PROCEDURE SaveLRLineNew(IN LRID INT, IN ModifiedBy VARCHAR(50), IN FromDate DATETIME, IN ToDate DATETIME,
  IN CL DECIMAL(4,1), IN SL DECIMAL(4,1), IN COFF DECIMAL(4,1), IN LOP DECIMAL(4,1), IN LineNoOfDays DECIMAL(4,1),
  IN LineDate DATETIME, IN HalfOrFullDay DECIMAL(3,1))
proc: BEGIN
  IF NOT EXISTS (SELECT 1 FROM LeaveRequest r WHERE r.LeaveRequestID = LRID AND r.LRStatus = 1
                 AND DATE(LineDate) BETWEEN r.FromDate AND r.ToDate) THEN
    SELECT LRID, CAST('0' AS CHAR(1000)) AS Count, CAST('The day is not within a saved request.' AS CHAR(4000)) AS Msg,
           CAST('' AS CHAR(1000)) AS Flag;
    SELECT 1 AS Status, 'The day is not within a saved request.' AS ErrMsg; LEAVE proc;
  END IF;
  DELETE l FROM LeaveRequestLine l WHERE l.LeaveRequestID = LRID AND l.LineDate = DATE(LineDate);
  INSERT INTO LeaveRequestLine (LeaveRequestID, LineDate, CL, SL, COFF, LOP, LineNoOfDays, HalfOrFullDay, ModifiedBy, ModifiedDateTime)
  VALUES (LRID, LineDate, CL, SL, COFF, LOP, LineNoOfDays, HalfOrFullDay, ModifiedBy, NOW());
  SELECT LRID, CAST('1' AS CHAR(1000)) AS Count, CAST('' AS CHAR(4000)) AS Msg, CAST('' AS CHAR(1000)) AS Flag;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE SubmitLeaveRequest(IN LRID BIGINT, IN LoggedInUserID VARCHAR(50))
BEGIN
  UPDATE LeaveRequest r SET r.LRStatus = 2, r.ModifiedBy = LoggedInUserID, r.ModifiedDateTime = NOW()
  WHERE r.LeaveRequestID = LRID AND r.LRStatus = 1 AND EXISTS (SELECT 1 FROM LeaveRequestLine l WHERE l.LeaveRequestID = LRID);
  SELECT LRID AS LeaveRequestID, IF(ROW_COUNT() > 0, 0, 1) AS Status,
         IF(ROW_COUNT() > 0, 'Submitted.', 'Only a saved leave request with lines can be submitted.') AS ErrMsg;
END //

-- A cancelled approved leave no longer counts against the balance.
CREATE PROCEDURE CancelLeaveRequest(IN LRID BIGINT, IN LoggedInUserID VARCHAR(50))
BEGIN
  UPDATE LeaveRequest r SET r.LRStatus = 5, r.ModifiedBy = LoggedInUserID, r.ModifiedDateTime = NOW()
  WHERE r.LeaveRequestID = LRID AND r.LRStatus IN (1, 2, 3);
  SELECT LRID AS LeaveRequestID, IF(ROW_COUNT() > 0, 0, 1) AS Status,
         IF(ROW_COUNT() > 0, 'Cancelled.', 'The leave request cannot be cancelled.') AS ErrMsg;
END //

CREATE PROCEDURE ApproveRejectLeaveRequestNew(IN LRID BIGINT, IN LoggedInUserID VARCHAR(50), IN LRStatus INT,
  IN RejectionRemarks VARCHAR(1000))
proc: BEGIN
  IF NOT IsApprover(4, LoggedInUserID) OR LRStatus NOT IN (3, 4)
     OR NOT EXISTS (SELECT 1 FROM LeaveRequest r WHERE r.LeaveRequestID = LRID AND r.LRStatus = 2) THEN
    SELECT LRID AS LeaveRequestID; SELECT 1 AS Status, 'Only an approver can approve or reject a submitted request.' AS ErrMsg;
    LEAVE proc;
  END IF;
  UPDATE LeaveRequest r SET r.LRStatus = LRStatus, r.RejectionRemarks = NULLIF(RejectionRemarks, ''),
    r.ApprovedBy = LoggedInUserID, r.ApprovedDateTime = NOW()
  WHERE r.LeaveRequestID = LRID;
  SELECT LRID AS LeaveRequestID, LRStatus;
  SELECT 0 AS Status, IF(LRStatus = 3, 'Approved.', 'Rejected.') AS ErrMsg;
END //

CREATE PROCEDURE GetLeaveRequestLines(IN LRID INT, IN LoggedInUserID VARCHAR(50))
BEGIN
  SELECT l.LRDetailsID, l.LeaveRequestID, l.FromDate, l.ToDate, l.NoOfDays, l.LeaveTypeCode, l.PurposeOfLeave, l.LineDate,
         l.CL, l.SL, l.COFF, l.LOP, l.LineNoOfDays, l.HalfOrFullDay
  FROM LeaveRequestLine l WHERE l.LeaveRequestID = LRID ORDER BY IFNULL(l.LineDate, l.FromDate), l.LRDetailsID;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

-- A line of one leave type over a period, on a saved request. Count is text: the caller joins the counts of a list.
CREATE PROCEDURE SaveLRLine(IN RecMode VARCHAR(20), IN LRDetailsID BIGINT, IN LRID INT, IN FromDate DATETIME,
  IN ToDate DATETIME, IN NoOfDays DECIMAL(5,1), IN LeaveTypeCode VARCHAR(10), IN PurposeOfLeave VARCHAR(1000),
  IN ModifiedBy VARCHAR(50))
proc: BEGIN
  IF NOT EXISTS (SELECT 1 FROM LeaveRequest r WHERE r.LeaveRequestID = LRID AND r.LRStatus = 1)
     OR NOT EXISTS (SELECT 1 FROM LeaveType lt WHERE lt.LeaveTypeCode = LeaveTypeCode) THEN
    SELECT CAST('0' AS CHAR(1000)) AS Count; SELECT 1 AS Status, 'Lines need a saved request and a leave type.' AS ErrMsg;
    LEAVE proc;
  END IF;
  IF IFNULL(LRDetailsID, 0) = 0 THEN
    INSERT INTO LeaveRequestLine (LeaveRequestID) VALUES (LRID);
    SET LRDetailsID = LAST_INSERT_ID();
  END IF;
  UPDATE LeaveRequestLine l SET l.FromDate = FromDate, l.ToDate = ToDate, l.NoOfDays = NoOfDays,
    l.LeaveTypeCode = LeaveTypeCode, l.PurposeOfLeave = PurposeOfLeave, l.ModifiedBy = ModifiedBy, l.ModifiedDateTime = NOW()
  WHERE l.LRDetailsID = LRDetailsID AND l.LeaveRequestID = LRID;
  SELECT CAST('1' AS CHAR(1000)) AS Count;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteLRLine(IN LRDetailsID BIGINT, IN LRID INT, IN LoggedInUserID VARCHAR(50))
BEGIN
  DELETE l FROM LeaveRequestLine l JOIN LeaveRequest r ON r.LeaveRequestID = l.LeaveRequestID
  WHERE l.LRDetailsID = LRDetailsID AND l.LeaveRequestID = LRID AND r.LRStatus = 1;
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Status, IF(ROW_COUNT() > 0, 'Deleted.', 'Only a line of a saved request can be deleted.') AS ErrMsg;
END //

-- Reports: their rows are answered as they are.
CREATE PROCEDURE RptLeaveBalance(IN AsOnDate DATETIME, IN UserID VARCHAR(50))
  CALL LeaveBalanceRows(NULL, IFNULL(DATE(AsOnDate), CURDATE())) //

CREATE PROCEDURE RptLeaveReport(IN FromDate DATETIME, IN LeaveStatusID INT, IN UserID VARCHAR(50))
  SELECT * FROM LeaveRequestList r WHERE (FromDate IS NULL OR r.ToDate >= DATE(FromDate))
    AND (IFNULL(LeaveStatusID, 0) = 0 OR r.LRStatus = LeaveStatusID)
  ORDER BY r.FromDate, r.LeaveRequestID //

CREATE PROCEDURE RptLeavetransactions(IN FromDate DATETIME, IN ToDate DATETIME, IN UserID VARCHAR(50))
  SELECT t.LeaveTransID, t.`Date`, t.EmpUserID, CONCAT_WS(' ', e.FirstName, e.LastName) AS EmpName, t.LeaveTypeCode,
         t.Days, t.Description, t.RefNo, t.RefDate, t.AdjustInSalary
  FROM LeaveTransaction t LEFT JOIN Users u ON u.UserID = t.EmpUserID LEFT JOIN Employee e ON e.EmployeeID = u.EmployeeID
  WHERE (FromDate IS NULL OR t.`Date` >= DATE(FromDate)) AND (ToDate IS NULL OR t.`Date` <= DATE(ToDate))
  ORDER BY t.`Date`, t.LeaveTransID //

DELIMITER ;
