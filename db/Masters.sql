-- Procedures of the six master lists: Currencies, Departments, ExpenseTypes, Products, Modules, Submodules.
DELIMITER //

CREATE PROCEDURE GetCurrencyMaster(IN CurrencyCode VARCHAR(10))
BEGIN
  SELECT c.CurrencyCode, c.CurrencyDesc, c.ApproxPayInDays, c.RatePerKM, c.RatePerKMBike, c.LunchPerPerson,
         c.SnacksPerPerson, c.DinnerPerPerson, c.SymbolHtmlCode, c.MinAmtForOtherRemarksReqd
  FROM Currency c WHERE IFNULL(CurrencyCode, '') = '' OR c.CurrencyCode = CurrencyCode ORDER BY c.CurrencyCode;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SaveCurrency(IN RecMode VARCHAR(20), IN CurrencyCode VARCHAR(10), IN CurrencyDesc VARCHAR(100),
  IN ApproxPaymentInDays INT, IN RatePerKM DECIMAL(18,2), IN RatePerKMBike DECIMAL(18,2), IN LunchPerPerson DECIMAL(18,2),
  IN SnacksPerPerson DECIMAL(18,2), IN DinnerPerPerson DECIMAL(18,2), IN LoggedInUserID VARCHAR(50),
  IN MinAmtForOtherRemarksReqd DECIMAL(18,2))
proc: BEGIN
  DECLARE vExists INT DEFAULT (SELECT COUNT(*) FROM Currency c WHERE c.CurrencyCode = CurrencyCode);
  IF IFNULL(CurrencyCode, '') = '' THEN
    SELECT CurrencyCode; SELECT 1 AS Status, 'Currency code is required.' AS ErrMsg; LEAVE proc;
  END IF;
  IF UPPER(LEFT(IFNULL(RecMode, ''), 1)) IN ('I', 'A') THEN
    IF vExists > 0 THEN
      SELECT CurrencyCode; SELECT 2 AS Status, CONCAT('Currency ', CurrencyCode, ' already exists.') AS ErrMsg; LEAVE proc;
    END IF;
    INSERT INTO Currency (CurrencyCode, CurrencyDesc, ApproxPayInDays, RatePerKM, RatePerKMBike, LunchPerPerson,
      SnacksPerPerson, DinnerPerPerson, MinAmtForOtherRemarksReqd, ModifiedBy, ModifiedOn)
    VALUES (CurrencyCode, CurrencyDesc, ApproxPaymentInDays, RatePerKM, RatePerKMBike, LunchPerPerson,
      SnacksPerPerson, DinnerPerPerson, MinAmtForOtherRemarksReqd, LoggedInUserID, NOW());
  ELSEIF vExists = 0 THEN
    SELECT CurrencyCode; SELECT 3 AS Status, CONCAT('Currency ', CurrencyCode, ' not found.') AS ErrMsg; LEAVE proc;
  ELSE
    UPDATE Currency c SET c.CurrencyDesc = CurrencyDesc, c.ApproxPayInDays = ApproxPaymentInDays, c.RatePerKM = RatePerKM,
      c.RatePerKMBike = RatePerKMBike, c.LunchPerPerson = LunchPerPerson, c.SnacksPerPerson = SnacksPerPerson,
      c.DinnerPerPerson = DinnerPerPerson, c.MinAmtForOtherRemarksReqd = MinAmtForOtherRemarksReqd,
      c.ModifiedBy = LoggedInUserID, c.ModifiedOn = NOW()
    WHERE c.CurrencyCode = CurrencyCode;
  END IF;
  SELECT CurrencyCode;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteCurrency(IN CurrencyCode VARCHAR(10))
BEGIN
  DELETE c FROM Currency c WHERE c.CurrencyCode = CurrencyCode;
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Status, IF(ROW_COUNT() > 0, 'Deleted.', 'Currency not found.') AS ErrMsg;
END //

CREATE PROCEDURE GetDepartments(IN id INT)
BEGIN
  SELECT d.DepartmentID, d.DepartmentName FROM Department d WHERE IFNULL(id, 0) = 0 OR d.DepartmentID = id
  ORDER BY d.DepartmentName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SaveDepartment(IN DepID INT, IN DepName VARCHAR(100))
proc: BEGIN
  IF EXISTS (SELECT 1 FROM Department d WHERE d.DepartmentName = DepName AND d.DepartmentID <> IFNULL(DepID, 0)) THEN
    SELECT DepID AS DepartmentID; SELECT 2 AS Status, CONCAT('Department ', DepName, ' already exists.') AS ErrMsg; LEAVE proc;
  END IF;
  IF IFNULL(DepID, 0) = 0 THEN
    INSERT INTO Department (DepartmentName) VALUES (DepName);
    SET DepID = LAST_INSERT_ID();
  ELSE
    UPDATE Department d SET d.DepartmentName = DepName WHERE d.DepartmentID = DepID;
  END IF;
  SELECT DepID AS DepartmentID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteDepartment(IN DepID INT)
BEGIN
  DELETE d FROM Department d WHERE d.DepartmentID = DepID;
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Status, IF(ROW_COUNT() > 0, 'Deleted.', 'Department not found.') AS ErrMsg;
END //

CREATE PROCEDURE GetExpenseTypeMaster(IN ExpenseTypeCode VARCHAR(20))
BEGIN
  SELECT e.ExpenseTypeCode, e.ExpenseTypeDesc, e.ExpenseTypeCategory, e.SortOrder FROM ExpenseType e
  WHERE IFNULL(ExpenseTypeCode, '') = '' OR e.ExpenseTypeCode = ExpenseTypeCode ORDER BY e.SortOrder, e.ExpenseTypeCode;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SaveExpenseType(IN RecMode VARCHAR(20), IN ExpenseTypeCode VARCHAR(20), IN ExpenseTypeDesc VARCHAR(100),
  IN ExpenseTypeCategory VARCHAR(50), IN LoggedInUserID VARCHAR(50), IN SortOrder INT)
proc: BEGIN
  DECLARE vExists INT DEFAULT (SELECT COUNT(*) FROM ExpenseType e WHERE e.ExpenseTypeCode = ExpenseTypeCode);
  IF IFNULL(ExpenseTypeCode, '') = '' THEN
    SELECT ExpenseTypeCode; SELECT 1 AS Status, 'Expense type code is required.' AS ErrMsg; LEAVE proc;
  END IF;
  IF UPPER(LEFT(IFNULL(RecMode, ''), 1)) IN ('I', 'A') THEN
    IF vExists > 0 THEN
      SELECT ExpenseTypeCode; SELECT 2 AS Status, CONCAT('Expense type ', ExpenseTypeCode, ' already exists.') AS ErrMsg; LEAVE proc;
    END IF;
    INSERT INTO ExpenseType (ExpenseTypeCode, ExpenseTypeDesc, ExpenseTypeCategory, SortOrder, ModifiedBy, ModifiedOn)
    VALUES (ExpenseTypeCode, ExpenseTypeDesc, ExpenseTypeCategory, SortOrder, LoggedInUserID, NOW());
  ELSEIF vExists = 0 THEN
    SELECT ExpenseTypeCode; SELECT 3 AS Status, CONCAT('Expense type ', ExpenseTypeCode, ' not found.') AS ErrMsg; LEAVE proc;
  ELSE
    UPDATE ExpenseType e SET e.ExpenseTypeDesc = ExpenseTypeDesc, e.ExpenseTypeCategory = ExpenseTypeCategory,
      e.SortOrder = SortOrder, e.ModifiedBy = LoggedInUserID, e.ModifiedOn = NOW()
    WHERE e.ExpenseTypeCode = ExpenseTypeCode;
  END IF;
  SELECT ExpenseTypeCode;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteExpenseType(IN ExpenseTypeCode VARCHAR(20), IN LoggedInUserID VARCHAR(50))
BEGIN
  DELETE e FROM ExpenseType e WHERE e.ExpenseTypeCode = ExpenseTypeCode;
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Status, IF(ROW_COUNT() > 0, 'Deleted.', 'Expense type not found.') AS ErrMsg;
END //

CREATE PROCEDURE GetProducts(IN ProdID INT)
BEGIN
  SELECT p.ProductID, p.ProductName, p.NAVProductDimCode FROM Product p
  WHERE IFNULL(ProdID, 0) = 0 OR p.ProductID = ProdID ORDER BY p.ProductName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SaveProduct(IN ProdID INT, IN ProdName VARCHAR(100), IN NAVProdDimCode VARCHAR(20))
proc: BEGIN
  IF EXISTS (SELECT 1 FROM Product p WHERE p.ProductName = ProdName AND p.ProductID <> IFNULL(ProdID, 0)) THEN
    SELECT ProdID AS ProductID; SELECT 2 AS Status, CONCAT('Product ', ProdName, ' already exists.') AS ErrMsg; LEAVE proc;
  END IF;
  IF IFNULL(ProdID, 0) = 0 THEN
    INSERT INTO Product (ProductName, NAVProductDimCode) VALUES (ProdName, NAVProdDimCode);
    SET ProdID = LAST_INSERT_ID();
  ELSE
    UPDATE Product p SET p.ProductName = ProdName, p.NAVProductDimCode = NAVProdDimCode WHERE p.ProductID = ProdID;
  END IF;
  SELECT ProdID AS ProductID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteProduct(IN ProdID INT)
BEGIN
  DELETE p FROM Product p WHERE p.ProductID = ProdID;
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Status, IF(ROW_COUNT() > 0, 'Deleted.', 'Product not found.') AS ErrMsg;
END //

CREATE PROCEDURE GetModules(IN ModID INT)
BEGIN
  SELECT m.ModuleID, m.ModuleName FROM Module m WHERE IFNULL(ModID, 0) = 0 OR m.ModuleID = ModID ORDER BY m.ModuleName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SaveModule(IN ModID INT, IN ModName VARCHAR(100))
proc: BEGIN
  IF EXISTS (SELECT 1 FROM Module m WHERE m.ModuleName = ModName AND m.ModuleID <> IFNULL(ModID, 0)) THEN
    SELECT ModID AS ModuleID; SELECT 2 AS Status, CONCAT('Module ', ModName, ' already exists.') AS ErrMsg; LEAVE proc;
  END IF;
  IF IFNULL(ModID, 0) = 0 THEN
    INSERT INTO Module (ModuleName) VALUES (ModName);
    SET ModID = LAST_INSERT_ID();
  ELSE
    UPDATE Module m SET m.ModuleName = ModName WHERE m.ModuleID = ModID;
  END IF;
  SELECT ModID AS ModuleID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteModule(IN ModID INT)
proc: BEGIN
  IF EXISTS (SELECT 1 FROM SubModule s WHERE s.ModuleID = ModID) THEN
    SELECT 1 AS Status, 'The module has submodules.' AS ErrMsg; LEAVE proc;
  END IF;
  DELETE m FROM Module m WHERE m.ModuleID = ModID;
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Status, IF(ROW_COUNT() > 0, 'Deleted.', 'Module not found.') AS ErrMsg;
END //

CREATE PROCEDURE GetSubModules(IN SubModID INT)
BEGIN
  SELECT s.SubModuleID, s.SubModuleName, s.ModuleID, m.ModuleName FROM SubModule s JOIN Module m ON m.ModuleID = s.ModuleID
  WHERE IFNULL(SubModID, 0) = 0 OR s.SubModuleID = SubModID ORDER BY m.ModuleName, s.SubModuleName;
  SELECT 0 AS Status, '' AS ErrMsg;
END //

CREATE PROCEDURE SaveSubModule(IN SubModID INT, IN SubModName VARCHAR(100), IN ModID INT)
proc: BEGIN
  IF NOT EXISTS (SELECT 1 FROM Module m WHERE m.ModuleID = ModID) THEN
    SELECT SubModID AS SubModuleID; SELECT 1 AS Status, 'Module not found.' AS ErrMsg; LEAVE proc;
  END IF;
  IF EXISTS (SELECT 1 FROM SubModule s WHERE s.ModuleID = ModID AND s.SubModuleName = SubModName
             AND s.SubModuleID <> IFNULL(SubModID, 0)) THEN
    SELECT SubModID AS SubModuleID; SELECT 2 AS Status, CONCAT('Submodule ', SubModName, ' already exists.') AS ErrMsg; LEAVE proc;
  END IF;
  IF IFNULL(SubModID, 0) = 0 THEN
    INSERT INTO SubModule (SubModuleName, ModuleID) VALUES (SubModName, ModID);
    SET SubModID = LAST_INSERT_ID();
  ELSE
    UPDATE SubModule s SET s.SubModuleName = SubModName, s.ModuleID = ModID WHERE s.SubModuleID = SubModID;
  END IF;
  SELECT SubModID AS SubModuleID;
  SELECT 0 AS Status, 'Saved.' AS ErrMsg;
END //

CREATE PROCEDURE DeleteSubModule(IN SubModID INT)
BEGIN
  DELETE s FROM SubModule s WHERE s.SubModuleID = SubModID;
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Status, IF(ROW_COUNT() > 0, 'Deleted.', 'Submodule not found.') AS ErrMsg;
END //

DELIMITER ;
