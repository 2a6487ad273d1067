/*
 * Drives the HR web API end to end for approval configuration, travel requests, expense requests
 * with their lines, and the advance-and-expense ledger. Each test creates its own employee through
 * MemberTests.NewEmployeeUser. EmployeeAndApprover also rewrites the shared approval configuration
 * row of a process, so which approver is active depends on call order. Requests move through save,
 * submit, approve or reject, and cancel, and each step is checked by reading the request back
 * through the matching Get call. A Status of 0 counts as success and any other value as refusal.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace GalvaTia.Tests;

/// <summary>Travel and expense requests. The approval configuration is one row per process, so these run one after another.</summary>
public class HRRequestTests
{
    /// <summary>
    /// Travel and Expense are approval process IDs sent as ApprovalProcessID. Approved, Rejected
    /// and Cancelled are status codes compared with TRStatus and ERStatus. The two groups go to
    /// different fields and are not one enumeration.
    /// </summary>
    const int Travel = 1, Expense = 2, Approved = 3, Rejected = 4, Cancelled = 5;

    /// <summary>An employee user and a fresh approver configured as the first approver of the process.</summary>
    public static async Task<(string Employee, string Approver)> EmployeeAndApprover(int process)
    {
        var (_, employee) = await MemberTests.NewEmployeeUser();
        var (_, approver) = await MemberTests.NewEmployeeUser(isApprovalUser: 1);
        Assert.Equal(0, (await Api.Post("HR", "SaveApprovalConfig", new { ApprovalProcessID = process, FirstApproval = approver, SecondApproval = "admin", LoggedInUserID = "admin" })).Status);
        return (employee, approver);
    }

    /// <summary>
    /// With id 0 this creates a travel request; with a saved TravelRequestID it edits that request
    /// in place. Either way it returns the ID read from the first reply row. Dates are sent day
    /// first, which is the form the read-back check in the travel test expects.
    /// </summary>
    static async Task<int> SaveTravel(string user, int id = 0, string destination = "Delhi", decimal total = 500m)
    {
        var saved = await Api.Post("HR", "SaveTravelRequest", new { TravelRequestID = id, FromDate = "10/03/2026", ToDate = "12/03/2026", Destination = destination, Purpose = "Go-live", FoodCost = 100m, TotalCost = total, CurrencyCode = "INR", LoggedInUserID = user, EmpUserID = user });
        Assert.Equal(0, saved.Status);
        return (int)saved.Rows[0]!["TravelRequestID"]!;
    }

    /// <summary>
    /// Reads one travel request by ID as the given user. Assert.Single fails the test unless
    /// exactly one row comes back.
    /// </summary>
    static async Task<JsonNode> Travels(string user, int id) => Assert.Single((await Api.Post("HR", "GetTravelRequests", new { TravelRequestID = id, LoggedInUserID = user })).Rows)!;

    [Fact]
    public async Task ApprovalConfiguration_SaveTwoProcessesReadBack()
    {
        // Process Travel gets a comma-separated pair of first approvers, and process Expense gets
        // an empty second approver. Both are then read back: all rows with ApprovalProcessID 0,
        // then the Expense process alone.
        Assert.Equal(0, (await Api.Post("HR", "SaveApprovalConfig", new { ApprovalProcessID = Travel, FirstApproval = "u1,u2", SecondApproval = "admin", LoggedInUserID = "admin" })).Status);
        Assert.Equal(0, (await Api.Post("HR", "SaveApprovalConfig", new { ApprovalProcessID = Expense, FirstApproval = "u3", SecondApproval = "", LoggedInUserID = "admin" })).Status);
        var all = (await Api.Post("HR", "GetApprovalConfig", new { ApprovalProcessID = 0, LoggedInUserID = "admin" })).Rows;
        Assert.Equal("u1,u2", (string?)all.Single(r => (int)r!["ApprovalProcessID"]! == Travel)!["FirstApproval"]);
        var one = Assert.Single((await Api.Post("HR", "GetApprovalConfig", new { ApprovalProcessID = Expense, LoggedInUserID = "admin" })).Rows)!;
        Assert.Equal(("u3", ""), ((string?)one["FirstApproval"], (string?)one["SecondApproval"]));
        // A save with Api.TooLong as LoggedInUserID must be refused, as checked by Api.Failed.
        Api.Failed(await Api.Post("HR", "SaveApprovalConfig", new { ApprovalProcessID = Expense, FirstApproval = "u4", SecondApproval = "", LoggedInUserID = Api.TooLong }));
    }

    [Fact]
    public async Task TravelRequests_SaveEditSubmitCancelApproveReject()
    {
        var (employee, approver) = await EmployeeAndApprover(Travel);
        // a and b are two separate requests. Only a is then edited, to Bengaluru with a total of
        // 750.
        int a = await SaveTravel(employee), b = await SaveTravel(employee, destination: "Chennai");
        await SaveTravel(employee, a, destination: "Bengaluru", total: 750m);
        var edited = await Travels(employee, a);
        // Reading a back confirms the edit. A FromDate sent day/month/year returns as
        // day-month-year with a midnight time.
        Assert.Equal(("Bengaluru", 750m, "10-03-2026 00:00:00"), ((string?)edited["Destination"], (decimal)edited["TotalCost"]!, (string?)edited["FromDate"]));
        // Re-saving the same request with year-first dates and no cost fields must be refused.
        Api.Failed(await Api.Post("HR", "SaveTravelRequest", new { TravelRequestID = a, FromDate = "2026-03-10", ToDate = "2026-03-12", Destination = "Pune", LoggedInUserID = employee, EmpUserID = employee }));

        foreach (var id in new[] { a, b })
            Assert.Equal(0, (await Api.PostVerdict("HR", "SubmitTravelRequest", new { TravelRequestID = id, LoggedInUserID = employee })).Status);
        // A second submit of a is refused, and its error text contains "saved".
        var again = await Api.PostVerdict("HR", "SubmitTravelRequest", new { TravelRequestID = a, LoggedInUserID = employee });
        Assert.NotEqual(0, again.Status);
        Assert.Contains("saved", again.ErrMsg);

        // The new approver sees a in its approval list, but the employee does not. The employee's
        // own attempt to approve a also returns a non-zero Status.
        var pending = (await Api.Post("HR", "GetTravelRequestsForApproval", new { LoggedInUserID = approver })).Rows.Select(r => (int)r!["TravelRequestID"]!).ToList();
        Assert.Contains(a, pending);
        Assert.DoesNotContain(a, (await Api.Post("HR", "GetTravelRequestsForApproval", new { LoggedInUserID = employee })).Rows.Select(r => (int)r!["TravelRequestID"]!));
        Assert.NotEqual(0, (await Api.Post("HR", "ApproveRejectTravelRequest", new { TravelRequestID = a, LoggedInUserID = employee, TRStatus = Approved })).Status);
        Api.Failed(await Api.Post("HR", "ApproveRejectTravelRequest", new { TravelRequestID = a, LoggedInUserID = Api.TooLong, TRStatus = Approved }));

        // Only the configured approver succeeds: approving a, and rejecting b with remarks. Those
        // remarks are read back on b.
        Assert.Equal(0, (await Api.Post("HR", "ApproveRejectTravelRequest", new { TravelRequestID = a, LoggedInUserID = approver, TRStatus = Approved })).Status);
        Assert.Equal(0, (await Api.Post("HR", "ApproveRejectTravelRequest", new { TravelRequestID = b, LoggedInUserID = approver, TRStatus = Rejected, RejectionRemarks = "Too costly" })).Status);
        Assert.Equal(Approved, (int)(await Travels(employee, a))["TRStatus"]!);
        var rejected = await Travels(employee, b);
        Assert.Equal((Rejected, "Too costly"), ((int)rejected["TRStatus"]!, (string?)rejected["RejectionRemarks"]));

        // c is cancelled straight from the saved state. Once cancelled, it can no longer be
        // submitted.
        int c = await SaveTravel(employee);
        Assert.Equal(0, (await Api.PostVerdict("HR", "CancelTravelRequest", new { TravelRequestID = c, LoggedInUserID = employee })).Status);
        Assert.Equal(Cancelled, (int)(await Travels(employee, c))["TRStatus"]!);
        Assert.NotEqual(0, (await Api.PostVerdict("HR", "SubmitTravelRequest", new { TravelRequestID = c, LoggedInUserID = employee })).Status);
    }

    /// <summary>
    /// Creates an expense request in INR with no lines and returns its ExpenseRequestID. Lines are
    /// added only through SaveERLine.
    /// </summary>
    static async Task<int> SaveExpense(string user)
    {
        var saved = await Api.Post("HR", "SaveExpenseRequest", new { ExpenseRequestID = 0, EmpUserID = user, CurrencyCode = "INR", FromDate = "01/03/2026", ToDate = "31/03/2026", LoggedInUserID = user });
        Assert.Equal(0, saved.Status);
        return (int)saved.Rows[0]!["ExpenseRequestID"]!;
    }

    /// <summary>
    /// Builds one expense line as an anonymous object. ERDetailsID defaults to 0 for a new line,
    /// and Amount is reused as EligibleAmount. Callers post these lines to SaveERLine as an array.
    /// </summary>
    static object Line(int er, string date, decimal amount, long id = 0) => new { ERDetailsID = id, ExpenseRequestID = er, Date = date, ExpenseTypeCode = "TAXI", ExpenseDetails = "Cab", Amount = amount, EligibleAmount = amount, Attachment = 1, LoggedInUserID = "x" };

    /// <summary>
    /// Inserts the INR currency (ApproxPayInDays 7, RatePerKM 8) and the TAXI expense type. The
    /// replies are not checked, so the test carries on when these rows already exist.
    /// </summary>
    static async Task EnsureCurrencyAndType()
    {
        await Api.Post("CurrenciesService", "SaveCurrency", new { RecMode = "I", CurrencyCode = "INR", CurrencyDesc = "Rupee", ApproxPayInDays = 7, RatePerKM = 8m });
        await Api.Post("ExpenseTypesService", "SaveExpenseType", new { RecMode = "I", ExpenseTypeCode = "TAXI", ExpenseTypeDesc = "Taxi", SortOrder = 1 });
    }

    [Fact]
    public async Task ExpenseRequests_SaveValidateSubmitApproveRejectCancel()
    {
        await EnsureCurrencyAndType();
        var (employee, approver) = await EmployeeAndApprover(Expense);
        // For INR, GetExpenseTypes returns TAXI with the currency's RatePerKM of 8, as set in
        // EnsureCurrencyAndType.
        var types = await Api.Post("HR", "GetExpenseTypes", new { CurrencyCode = "INR", LoggedInUserID = employee });
        Assert.Equal(8m, (decimal)types.Rows.Single(r => (string?)r!["ExpenseTypeCode"] == "TAXI")!["RatePerKM"]!);

        // The add check passes before this employee has a request, then fails while a sits saved.
        // GetLastExpenseReqInfo then reports a as the employee's last request.
        Assert.Equal(0, (await Api.Post("HR", "CheckAddExpReqValidation", new { EmployeeID = employee })).Status);
        int a = await SaveExpense(employee);
        Assert.NotEqual(0, (await Api.Post("HR", "CheckAddExpReqValidation", new { EmployeeID = employee })).Status);
        Assert.Equal(a, (int)Assert.Single((await Api.Post("HR", "GetLastExpenseReqInfo", new { CurrencyCode = "INR", LoggedInUserID = employee })).Rows)!["ExpenseRequestID"]!);

        // Submitting a with no lines is refused. After one line of 250 is added, the same submit
        // succeeds.
        Assert.NotEqual(0, (await Api.PostVerdict("HR", "SubmitExpenseRequest", new { ExpenseRequestID = a, LoggedInUserID = employee })).Status);
        await Api.Post("HR", "SaveERLine", new[] { Line(a, "02/03/2026", 250m) });
        Assert.Equal(0, (await Api.PostVerdict("HR", "SubmitExpenseRequest", new { ExpenseRequestID = a, LoggedInUserID = employee })).Status);
        int b = await SaveExpense(employee);
        await Api.Post("HR", "SaveERLine", new[] { Line(b, "03/03/2026", 90m) });
        // b gets a line of 90 and is submitted without checking the reply; the pending-list
        // assertion below covers it.
        await Api.PostVerdict("HR", "SubmitExpenseRequest", new { ExpenseRequestID = b, LoggedInUserID = employee });

        var pending = (await Api.Post("HR", "GetExpenseRequestsForApproval", new { LoggedInUserID = approver })).Rows.Select(r => (int)r!["ExpenseRequestID"]!).ToList();
        Assert.True(pending.Contains(a) && pending.Contains(b));
        // As in the travel test, Api.TooLong as approver must fail. After that, the real approver
        // approves a and rejects b.
        Api.Failed(await Api.Post("HR", "ApproveRejectExpenseRequest", new { ExpenseRequestID = a, LoggedInUserID = Api.TooLong, ERStatus = Approved }));
        Assert.Equal(0, (await Api.Post("HR", "ApproveRejectExpenseRequest", new { ExpenseRequestID = a, LoggedInUserID = approver, ERStatus = Approved })).Status);
        Assert.Equal(0, (await Api.Post("HR", "ApproveRejectExpenseRequest", new { ExpenseRequestID = b, LoggedInUserID = approver, ERStatus = Rejected, RejectionRemarks = "No bill" })).Status);
        var mine = (await Api.Post("HR", "GetExpenseRequests", new { LoggedInUserID = employee })).Rows;
        var approved = mine.Single(r => (int)r!["ExpenseRequestID"]! == a)!;
        // The approved request's ApproxPaymentDate is today plus 7 days, which is the INR
        // ApproxPayInDays. It is formatted day-month-year with a midnight time.
        Assert.Equal((Approved, DateTime.Today.AddDays(7).ToString("dd-MM-yyyy 00:00:00")), ((int)approved["ERStatus"]!, (string?)approved["ApproxPaymentDate"]));
        Assert.Equal("No bill", (string?)mine.Single(r => (int)r!["ExpenseRequestID"]! == b)!["RejectionRemarks"]);

        // With a approved, b rejected and c cancelled, the add check passes again.
        int c = await SaveExpense(employee);
        Assert.Equal(0, (await Api.PostVerdict("HR", "CancelExpenseRequest", new { ExpenseRequestID = c, LoggedInUserID = employee })).Status);
        Assert.Equal(0, (await Api.Post("HR", "CheckAddExpReqValidation", new { EmployeeID = employee })).Status);
    }

    [Fact]
    public async Task ExpenseLines_SaveListOfTwoTotalFollowsDelete()
    {
        await EnsureCurrencyAndType();
        var (employee, _) = await MemberTests.NewEmployeeUser();
        int er = await SaveExpense(employee);
        // Two lines are saved in one call, and the reply's Count reads "1,1" for them.
        var saved = await Api.Post("HR", "SaveERLine", new[] { Line(er, "02/03/2026", 120m), Line(er, "05/03/2026", 80.5m) });
        Assert.Equal((0, "1,1"), (saved.Status, (string?)saved.Rows[0]!["Count"]));

        var lines = (await Api.Post("HR", "GetERLines", new { ExpenseRequestID = er, LoggedInUserID = employee })).Rows;
        // Lines come back in the order saved. The header's TotalExpense is their sum: 120 + 80.5 =
        // 200.5.
        Assert.Equal(new[] { 120m, 80.5m }, lines.Select(r => (decimal)r!["Amount"]!));
        Assert.Equal(200.5m, (decimal)(await Api.Post("HR", "GetExpenseRequests", new { ExpenseRequestID = er, LoggedInUserID = employee })).Rows[0]!["TotalExpense"]!);

        // Deleting the first line leaves a single line and lowers the total to 80.5.
        Assert.Equal(0, (await Api.PostVerdict("HR", "DeleteERLine", new { ERDetailsID = (long)lines[0]!["ERDetailsID"]!, ExpenseRequestID = er, LoggedInUserID = employee })).Status);
        Assert.Single((await Api.Post("HR", "GetERLines", new { ExpenseRequestID = er, LoggedInUserID = employee })).Rows);
        Assert.Equal(80.5m, (decimal)(await Api.Post("HR", "GetExpenseRequests", new { ExpenseRequestID = er, LoggedInUserID = employee })).Rows[0]!["TotalExpense"]!);
        // The batch pairs a valid line with one whose ExpenseTypeCode is Api.TooLong, and the call
        // as a whole must fail.
        Api.Failed(await Api.Post("HR", "SaveERLine", new[] { Line(er, "06/03/2026", 10m), new { ERDetailsID = 0L, ExpenseRequestID = er, Date = "07/03/2026", ExpenseTypeCode = Api.TooLong, ExpenseDetails = "Cab", Amount = 5m, EligibleAmount = 5m, Attachment = 0, LoggedInUserID = "x" } }));
    }

    [Fact]
    public async Task AdvanceExpenseTransactions_ListWithRunningBalance()
    {
        var (_, employee) = await MemberTests.NewEmployeeUser();
        Assert.Equal(0, (await Api.Post("HR", "SaveAdvExpTrans", new { EmpID = employee, Date = "01/03/2026", Type = "A", Amount = 1000m, Description = "Advance", CurrencyCode = "INR", LoggedInUserID = "admin" })).Status);
        Assert.Equal(0, (await Api.Post("HR", "SaveAdvExpTrans", new { EmpID = employee, Date = "05/03/2026", Type = "E", Amount = 350m, Description = "Hotel", CurrencyCode = "INR", LoggedInUserID = "admin" })).Status);

        // In the running Balance, type "A" adds and "E" subtracts: 1000 after the advance, then
        // 1000 - 350 = 650 after the expense.
        var ledger = (await Api.Post("HR", "GetAdvExpTrans", new { EmpID = employee, LoggedInUserID = "admin" })).Rows;
        Assert.Equal(new[] { 1000m, 650m }, ledger.Select(r => (decimal)r!["Balance"]!));
        // Passing Type "E" narrows the list to the single expense row.
        Assert.Equal(new[] { "E" }, (await Api.Post("HR", "GetAdvExpTrans", new { EmpID = employee, Type = "E", LoggedInUserID = "admin" })).Rows.Select(r => (string?)r!["Type"]));
    }
}
