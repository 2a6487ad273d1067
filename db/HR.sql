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
