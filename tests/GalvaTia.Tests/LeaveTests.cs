/*
 * Exercises the HR leave API: comp-off requests, leave transactions, leave generation over a date
 * range, leave requests with their lines, and the leave reports. Balance reads GetLeaveBalances
 * and picks out one leave type, so most effects are checked as changes in a balance. Credit writes
 * a transaction through SaveLeaveTrans as admin. The approval tests borrow
 * HRRequestTests.EmployeeAndApprover to set the approvers of processes 3 and 4. The comp-off and
 * generation tests first save MemberTests.AppSettings.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace GalvaTia.Tests;

/// <summary>Comp-off and leave. The approval configuration of processes 3 and 4 is set here, so these run one after another.</summary>
public class LeaveTests
{
    /// <summary>
    /// CompOff and Leave are process IDs. Approved, Rejected and Cancelled are status codes with
    /// the same values as in HRRequestTests. Approved shares the value 3 with CompOff, but they
    /// belong to different fields.
    /// </summary>
    const int CompOff = 3, Leave = 4, Approved = 3, Rejected = 4, Cancelled = 5;

    /// <summary>
    /// The two anonymous types differ, so one branch is cast to object to give the conditional a
    /// common type. LRDate is sent only when asOn is given. Single fails unless exactly one row
    /// carries the type.
    /// </summary>
    static async Task<decimal> Balance(string user, string type, string? asOn = null)
    {
        var rows = (await Api.Post("HR", "GetLeaveBalances", asOn == null ? new { EmpUserID = user, LoggedInUserID = user } : (object)new { EmpUserID = user, LoggedInUserID = user, LRDate = asOn })).Rows;
        return (decimal)rows.Single(r => (string?)r!["LeaveTypeCode"] == type)!["Balance"]!;
    }

    /// <summary>
    /// A negative days value records a debit. When no date is passed, a fixed opening date is used.
    /// </summary>
    static async Task Credit(string user, string type, decimal days, string date = "01/01/2026") =>
        Assert.Equal(0, (await Api.Post("HR", "SaveLeaveTrans", new { EmpID = user, LeaveTypeCode = type, Days = days, Date = date, Description = "Opening", LoggedInUserID = "admin" })).Status);

    [Fact]
    public async Task CompOffRequests_CycleAndApprovalCreditsCompOffLeave()
    {
        await Api.Post("MemberData", "SaveApplicationSettings", MemberTests.AppSettings);
        var (employee, approver) = await HRRequestTests.EmployeeAndApprover(CompOff);
        // Save posts a comp-off request for one fixed day and returns its ID from the first row.
        // Below, the 9-hour request is approved, the 5-hour one rejected and the 8-hour one
        // cancelled.
        async Task<int> Save(decimal hours) => (int)(await Api.Post("HR", "SaveCompOffRequest", new { CompOffRequestID = 0, CODate = "07/03/2026", HoursWorked = hours, Remarks = "Release", LoggedInUserID = employee, EmpUserID = employee })).Rows[0]!["CompOffRequestID"]!;
        int full = await Save(9), half = await Save(5), cancelled = await Save(8);

        foreach (var id in new[] { full, half, cancelled })
            Assert.Equal(0, (await Api.PostVerdict("HR", "SubmitCompOffRequest", new { CompOffRequestID = id, LoggedInUserID = employee })).Status);
        // Cancelling after submit takes the request off the approver's list.
        Assert.Equal(0, (await Api.PostVerdict("HR", "CancelCompOffRequest", new { CompOffRequestID = cancelled, LoggedInUserID = employee })).Status);
        var pending = (await Api.Post("HR", "GetCompOffRequestsForApproval", new { LoggedInUserID = approver })).Rows.Select(r => (int)r!["CompOffRequestID"]!).ToList();
        Assert.True(pending.Contains(full) && pending.Contains(half) && !pending.Contains(cancelled));

        Assert.Equal(0, (await Api.Post("HR", "ApproveRejectCompOffRequest", new { CompOffRequestID = full, LoggedInUserID = approver, COStatus = Approved })).Status);
        Assert.Equal(0, (await Api.Post("HR", "ApproveRejectCompOffRequest", new { CompOffRequestID = half, LoggedInUserID = approver, COStatus = Rejected, RejectionRemarks = "Not approved by PM" })).Status);
        var mine = (await Api.Post("HR", "GetCompOffRequests", new { LoggedInUserID = employee })).Rows;
        Assert.Equal((Cancelled, "Not approved by PM"), ((int)mine.Single(r => (int)r!["CompOffRequestID"]! == cancelled)!["COStatus"]!, (string?)mine.Single(r => (int)r!["CompOffRequestID"]! == half)!["RejectionRemarks"]));
        // Only the approved 9-hour request gives comp-off credit, leaving a COFF balance of 1 day.
        // The rejected 5-hour request adds nothing.
        Assert.Equal(1m, await Balance(employee, "COFF"));
    }

    [Fact]
    public async Task LeaveTransactions_CreditDebitListDelete()
    {
        var (_, user) = await MemberTests.NewEmployeeUser();
        await Credit(user, "CL", 5m);
        // The entries are 5 days credited, 1.5 debited, then 1 more sent with no Date.
        await Credit(user, "CL", -1.5m, "10/02/2026");
        Assert.Equal(0, (await Api.Post("HR", "SaveLeaveTrans", new { EmpID = user, LeaveTypeCode = "CL", Days = 1m, Description = "Undated", LoggedInUserID = "admin" })).Status);
        var trans = (await Api.Post("HR", "GetLeaveTrans", new { EmpID = user, LeaveTypeCode = "CL", LoggedInUserID = "admin" })).Rows;
        Assert.Equal(new[] { 5m, -1.5m, 1m }, trans.Select(r => (decimal)r!["Days"]!));
        // The undated transaction is stored with today's date. The CL balance is 5 - 1.5 + 1 =
        // 4.5.
        Assert.Equal(DateTime.Today.ToString("dd-MM-yyyy 00:00:00"), (string?)trans[2]!["Date"]);
        Assert.Equal(4.5m, await Balance(user, "CL"));

        // Deleting the debit leaves 2 rows. This list is read without LeaveTypeCode, so it covers
        // every type the user has.
        Assert.Equal(0, (await Api.PostVerdict("HR", "DeleteLeaveTrans", new { LeaveTransID = (int)trans[1]!["LeaveTransID"]!, LoggedInUserID = "admin" })).Status);
        Assert.Equal(2, (await Api.Post("HR", "GetLeaveTrans", new { EmpID = user, LoggedInUserID = "admin" })).Rows.Count);
    }

    [Fact]
    public async Task GenerateLeaves_CreditsMonthlyAmountsOnce()
    {
        await Api.Post("MemberData", "SaveApplicationSettings", MemberTests.AppSettings);
        var (_, a) = await MemberTests.NewEmployeeUser();
        var (_, b) = await MemberTests.NewEmployeeUser();
        // body is posted twice: a three-month range for two employees.
        var body = new { FromDate = "01/01/2026", ToDate = "31/03/2026", EmpID = new[] { a, b }, LeaveType = "CL", Description = "Q1", LoggedInUserID = "admin" };
        Assert.Equal(0, (await Api.Post("HR", "GenerateLeaves", body)).Status);
        // Each employee gets 4.5 CL over three months, that is 1.5 a month. With these application
        // settings, one month of SL below yields 0.5.
        Assert.Equal((4.5m, 4.5m), (await Balance(a, "CL"), await Balance(b, "CL")));

        // Repeating the same generation is refused, and the error contains employee a's ID. A
        // range that overlaps b's existing credit is also refused, and b's balance stays at 4.5.
        var again = await Api.Post("HR", "GenerateLeaves", body);
        Assert.NotEqual(0, again.Status);
        Assert.Contains(a, again.ErrMsg);
        var overlapping = await Api.Post("HR", "GenerateLeaves", new { FromDate = "01/03/2026", ToDate = "30/04/2026", EmpID = new[] { b }, LeaveType = "CL", Description = "Overlap", LoggedInUserID = "admin" });
        Assert.NotEqual(0, overlapping.Status);
        Assert.Equal(4.5m, await Balance(b, "CL"));
        Assert.Equal(0, (await Api.Post("HR", "GenerateLeaves", new { FromDate = "01/01/2026", ToDate = "31/01/2026", EmpID = new[] { a }, LeaveType = "SL", Description = "Jan", LoggedInUserID = "admin" })).Status);
        Assert.Equal(0.5m, await Balance(a, "SL"));
        // A request with no EmpID list must fail.
        Api.Failed(await Api.Post("HR", "GenerateLeaves", new { FromDate = "01/02/2026", ToDate = "28/02/2026", LeaveType = "SL", Description = "Nobody", LoggedInUserID = "admin" }));
    }

    [Fact]
    public async Task LeaveTypesAndBalances_AsOnADate()
    {
        var types = (await Api.Post("HR", "GetLeaveTypes", new { })).Rows.Select(r => (string?)r!["LeaveTypeCode"]).ToList();
        // xUnit's Subset takes the superset first, so this requires all four codes to appear among
        // the returned leave types.
        Assert.Subset(types.ToHashSet(), new HashSet<string?> { "CL", "SL", "COFF", "LOP" });
        var (_, user) = await MemberTests.NewEmployeeUser();
        await Credit(user, "SL", 2m, "01/01/2026");
        await Credit(user, "SL", 3m, "01/06/2026");
        // As on a date before the second credit, only the first credit of 2 counts. Without a date
        // both count: 2 + 3 = 5.
        Assert.Equal(2m, await Balance(user, "SL", "31/03/2026"));
        Assert.Equal(5m, await Balance(user, "SL"));
    }

    /// <summary>
    /// Builds one day line of a leave request. The header fields are repeated on every line, and
    /// LineNoOfDays is CL + SL, so 0.5 + 0.5 makes a full day.
    /// </summary>
    static object Day(string user, int id, string date, decimal cl, decimal sl = 0) => new
    {
        LeaveRequestID = id, EmpUserID = user, LoggedInUserID = user, FromDate = "02/03/2026", ToDate = "03/03/2026",
        Purpose = "Family", NoOfDaysLeave = 2m, LineDate = date, CL = cl, SL = sl, LineNoOfDays = cl + sl, HalfOrFullDay = 1m,
    };

    /// <summary>
    /// Saves a full CL day and a day split half CL and half SL, totalling 1.5 CL and 0.5 SL. The
    /// reply's Flag reads "1,1", and LRID identifies the new request.
    /// </summary>
    static async Task<int> SaveTwoDays(string user)
    {
        var saved = await Api.Post("HR", "SaveLeaveRequestNew", new[] { Day(user, 0, "02/03/2026", 1m), Day(user, 0, "03/03/2026", 0.5m, 0.5m) });
        Assert.Equal((0, "1,1"), (saved.Status, (string?)saved.Rows[0]!["Flag"]));
        return (int)saved.Rows[0]!["LRID"]!;
    }

    [Fact]
    public async Task LeaveRequests_ApprovedLowersBalance_RejectedDoesNot()
    {
        var (employee, approver) = await HRRequestTests.EmployeeAndApprover(Leave);
        await Credit(employee, "CL", 5m);
        await Credit(employee, "SL", 5m);
        int approved = await SaveTwoDays(employee), rejected = await SaveTwoDays(employee);
        Assert.Equal(2, (await Api.Post("HR", "GetLRLines", new { LeaveRequestID = approved, LoggedInUserID = employee })).Rows.Count);
        // A line with a year-first date is refused.
        Api.Failed(await Api.Post("HR", "SaveLeaveRequestNew", new[] { Day(employee, 0, "2026-03-04", 1m) }));

        foreach (var id in new[] { approved, rejected })
            Assert.Equal(0, (await Api.PostVerdict("HR", "SubmitLeaveRequest", new { LeaveRequestID = id, LoggedInUserID = employee })).Status);
        var pending = (await Api.Post("HR", "GetLeaveRequestsForApproval", new { LoggedInUserID = approver })).Rows.Select(r => (int)r!["LeaveRequestID"]!).ToList();
        Assert.True(pending.Contains(approved) && pending.Contains(rejected));
        // Approving takes 1.5 from CL and 0.5 from SL: 5 - 1.5 = 3.5 and 5 - 0.5 = 4.5. Rejecting
        // the second, identical request then leaves both balances unchanged.
        Assert.Equal(0, (await Api.Post("HR", "ApproveRejectLeaveRequestNew", new { LeaveRequestID = approved, LoggedInUserID = approver, LRStatus = Approved })).Status);
        Assert.Equal((3.5m, 4.5m), (await Balance(employee, "CL"), await Balance(employee, "SL")));
        Assert.Equal(0, (await Api.Post("HR", "ApproveRejectLeaveRequestNew", new { LeaveRequestID = rejected, LoggedInUserID = approver, LRStatus = Rejected, RejectionRemarks = "Release week" })).Status);
        Assert.Equal((3.5m, 4.5m), (await Balance(employee, "CL"), await Balance(employee, "SL")));

        var mine = (await Api.Post("HR", "GetLeaveRequests", new { LoggedInUserID = employee })).Rows;
        Assert.Equal("Release week", (string?)mine.Single(r => (int)r!["LeaveRequestID"]! == rejected)!["RejectionRemarks"]);
        // Cancelling the already approved request returns the 1.5 CL days, bringing the balance
        // back to 5.
        Assert.Equal(0, (await Api.PostVerdict("HR", "CancelLeaveRequest", new { LeaveRequestID = approved, LoggedInUserID = employee })).Status);
        Assert.Equal(5m, await Balance(employee, "CL"));
    }

    [Fact]
    public async Task SaveLeaveRequest_TakesTheSameListAsSaveLeaveRequestNew()
    {
        var (_, user) = await MemberTests.NewEmployeeUser();
        // SaveLeaveRequest takes the same array of Day lines and also answers with LRID. Two lines
        // are then read back.
        var saved = await Api.Post("HR", "SaveLeaveRequest", new[] { Day(user, 0, "02/03/2026", 1m), Day(user, 0, "03/03/2026", 1m) });
        Assert.Equal(0, saved.Status);
        int id = (int)saved.Rows[0]!["LRID"]!;
        Assert.Equal(2, (await Api.Post("HR", "GetLRLines", new { LeaveRequestID = id, LoggedInUserID = user })).Rows.Count);
    }

    [Fact]
    public async Task LeaveRequestLines_AddTwoListDelete()
    {
        var (_, user) = await MemberTests.NewEmployeeUser();
        // The request starts with one Day line. SaveLRLine then adds a CL line and an SL line, and
        // the reply's Count reads "1,1".
        int lr = (int)(await Api.Post("HR", "SaveLeaveRequestNew", new[] { Day(user, 0, "02/03/2026", 1m) })).Rows[0]!["LRID"]!;
        var saved = await Api.Post("HR", "SaveLRLine", new[]
        {
            new { LRDetailsID = 0L, LeaveRequestID = lr, FromDate = "02/03/2026", ToDate = "02/03/2026", NoOfDays = 1m, LeaveTypeCode = "CL", PurposeOfLeave = "Trip", LoggedInUserID = user },
            new { LRDetailsID = 0L, LeaveRequestID = lr, FromDate = "03/03/2026", ToDate = "03/03/2026", NoOfDays = 1m, LeaveTypeCode = "SL", PurposeOfLeave = "Fever", LoggedInUserID = user },
        });
        Assert.Equal((0, "1,1"), (saved.Status, (string?)saved.Rows[0]!["Count"]));
        var lines = (await Api.Post("HR", "GetLRLines", new { LeaveRequestID = lr, LoggedInUserID = user })).Rows;
        // Only rows that carry a LeaveTypeCode are compared, and they come back CL first, then SL.
        Assert.Equal(new[] { "CL", "SL" }, lines.Where(r => r!["LeaveTypeCode"] != null).Select(r => (string?)r!["LeaveTypeCode"]));

        // The SL line is found by its type and deleted by its long LRDetailsID. No SL row remains
        // afterwards.
        long slLine = (long)lines.Single(r => (string?)r!["LeaveTypeCode"] == "SL")!["LRDetailsID"]!;
        Assert.Equal(0, (await Api.PostVerdict("HR", "DeleteLRLine", new { LRDetailsID = slLine, LeaveRequestID = lr, LoggedInUserID = user })).Status);
        Assert.DoesNotContain((await Api.Post("HR", "GetLRLines", new { LeaveRequestID = lr, LoggedInUserID = user })).Rows, r => (string?)r!["LeaveTypeCode"] == "SL");
    }

    [Fact]
    public async Task LeaveReports_AnswerBareRows()
    {
        var (_, employee) = await MemberTests.NewEmployeeUser();
        await Credit(employee, "CL", 4m, "05/01/2026");
        await Credit(employee, "SL", 2m, "06/01/2026");
        int lr = await SaveTwoDays(employee);

        // Api.PostReport's result is searched as a collection of rows directly. As on a date at
        // year end, the CL balance is the 4 credited.
        var balance = await Api.PostReport("HR", "GetReportLeaveBalance", new { AsOnDt = "31/12/2026", LoggedInUserID = "admin" });
        Assert.Equal(4m, (decimal)balance.Single(r => (string?)r!["EmpUserID"] == employee && (string?)r!["LeaveTypeCode"] == "CL")!["Balance"]!);
        // LeaveStatus 0 includes the saved, unsubmitted request, while filtering by Approved
        // leaves it out.
        var report = await Api.PostReport("HR", "GetReportLeaveReport", new { FromDt = "01/03/2026", LeaveStatus = 0, LoggedInUserID = "admin" });
        Assert.Contains(report, r => (int)r!["LeaveRequestID"]! == lr);
        Assert.DoesNotContain(await Api.PostReport("HR", "GetReportLeaveReport", new { FromDt = "01/03/2026", LeaveStatus = Approved, LoggedInUserID = "admin" }), r => (int)r!["LeaveRequestID"]! == lr);
        // Both credits fall inside the report's date range, so it holds 2 rows for this employee.
        var trans = await Api.PostReport("HR", "GetReportLeaveTransReport", new { FromDt = "01/01/2026", ToDt = "31/01/2026", LoggedInUserID = "admin" });
        Assert.Equal(2, trans.Count(r => (string?)r!["EmpUserID"] == employee));
    }
}
