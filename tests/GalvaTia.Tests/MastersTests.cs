/*
 * Runs create, update, read and delete cycles through the web API for currencies, expense types,
 * departments, products, and modules with submodules, plus a CORS preflight check. A typical cycle
 * creates two records and updates one. It then checks that an Api.TooLong field is refused, reads
 * one record by key and all of them with an empty body, deletes the other, and confirms its key
 * reads back empty. Has is the shared lookup that scans a reply for a matching row.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace GalvaTia.Tests;

public class MastersTests
{
    /// <summary>
    /// A null row or a missing column yields null and never matches. Numeric IDs are compared as
    /// text, which is why callers pass ids[1].ToString().
    /// </summary>
    static bool Has(Reply r, string column, string value) => r.Rows.Any(row => row?[column]?.ToString() == value);

    [Fact]
    public async Task Currencies_ListSaveUpdateDelete()
    {
        // Two currencies are inserted with RecMode "I". Then a is updated with "U", which also
        // sets ApproxPayInDays and LunchPerPerson. The euro sign in the new description must be
        // read back unchanged.
        string a = Api.Unique("C"), b = Api.Unique("C");
        foreach (var code in new[] { a, b })
            Assert.Equal(0, (await Api.Post("CurrenciesService", "SaveCurrency",
                new { RecMode = "I", CurrencyCode = code, CurrencyDesc = "Money " + code, RatePerKM = 4.5m, LoggedInUserID = "admin" })).Status);
        Assert.Equal(0, (await Api.Post("CurrenciesService", "SaveCurrency",
            new { RecMode = "U", CurrencyCode = a, CurrencyDesc = "Renamed €", ApproxPayInDays = 30, LunchPerPerson = 12.25m })).Status);
        Api.Failed(await Api.Post("CurrenciesService", "SaveCurrency", new { RecMode = "U", CurrencyCode = a, CurrencyDesc = Api.TooLong }));

        var one = await Api.Post("CurrenciesService", "GetCurrencies", new { CurrencyCode = a });
        var row = Assert.Single(one.Rows)!;
        Assert.Equal("Renamed €", (string?)row["CurrencyDesc"]);
        Assert.Equal(30, (int)row["ApproxPayInDays"]!);
        Assert.Equal(12.25m, (decimal)row["LunchPerPerson"]!);
        // An empty string as the body makes GetCurrencies list every currency.
        var all = await Api.Post("CurrenciesService", "GetCurrencies", "");
        Assert.True(Has(all, "CurrencyCode", a) && Has(all, "CurrencyCode", b));

        // The delete reply is not asserted; the empty read of b below confirms the deletion.
        await Api.Post("CurrenciesService", "DeleteCurrency", new { CurrencyCode = b });
        Api.Failed(await Api.Post("CurrenciesService", "DeleteCurrency", new { CurrencyCode = Api.TooLong }));
        Assert.Empty((await Api.Post("CurrenciesService", "GetCurrencies", new { CurrencyCode = b })).Rows);
    }

    [Fact]
    public async Task SaveRefusesDuplicateCodeAndName()
    {
        string code = Api.Unique("D");
        // A second insert with the same code is refused with "already exists", and the stored
        // description stays "First".
        Assert.Equal(0, (await Api.Post("ExpenseTypesService", "SaveExpenseType", new { RecMode = "I", ExpenseTypeCode = code, ExpenseTypeDesc = "First" })).Status);
        var again = await Api.Post("ExpenseTypesService", "SaveExpenseType", new { RecMode = "I", ExpenseTypeCode = code, ExpenseTypeDesc = "Second" });
        Assert.NotEqual(0, again.Status);
        Assert.Contains("already exists", again.ErrMsg);
        var kept = await Api.Post("ExpenseTypesService", "GetExpenseTypeMaster", new { ExpenseTypeCode = code });
        Assert.Equal("First", (string?)Assert.Single(kept.Rows)!["ExpenseTypeDesc"]);

        string name = Api.Unique("Dept ");
        // A second department with an identical name is refused.
        await Api.Post("DepartmentsService", "SaveDepartment", new { DepartmentID = 0, DepartmentName = name });
        Assert.NotEqual(0, (await Api.Post("DepartmentsService", "SaveDepartment", new { DepartmentID = 0, DepartmentName = name })).Status);
    }

    [Fact]
    public async Task Departments_ListSaveUpdateDelete()
    {
        var ids = new List<int>();
        foreach (var name in new[] { Api.Unique("Sales "), Api.Unique("Support ") })
            ids.Add((int)(await Api.Post("DepartmentsService", "SaveDepartment", new { DepartmentID = 0, DepartmentName = name })).Rows[0]!["DepartmentID"]!);
        string renamed = Api.Unique("Finance ");
        Assert.Equal(0, (await Api.Post("DepartmentsService", "SaveDepartment", new { DepartmentID = ids[0], DepartmentName = renamed })).Status);
        Api.Failed(await Api.Post("DepartmentsService", "SaveDepartment", new { DepartmentID = ids[0], DepartmentName = Api.TooLong }));

        Assert.Equal(renamed, (string?)Assert.Single((await Api.Post("DepartmentsService", "GetDepartments", new { DepartmentID = ids[0] })).Rows)!["DepartmentName"]);
        Assert.True(Has(await Api.Post("DepartmentsService", "GetDepartments", ""), "DepartmentID", ids[1].ToString()));

        await Api.Post("DepartmentsService", "DeleteDepartment", new { DepartmentID = ids[1] });
        // A text value where a numeric DepartmentID is expected must fail. The product and
        // submodule deletes below test the same case.
        Api.Failed(await Api.Post("DepartmentsService", "DeleteDepartment", new { DepartmentID = "Sales" }));
        Assert.Empty((await Api.Post("DepartmentsService", "GetDepartments", new { DepartmentID = ids[1] })).Rows);
    }

    [Fact]
    public async Task ExpenseTypes_ListSaveUpdateDelete()
    {
        string a = Api.Unique("E"), b = Api.Unique("E");
        await Api.Post("ExpenseTypesService", "SaveExpenseType", new { RecMode = "I", ExpenseTypeCode = a, ExpenseTypeDesc = "Taxi", ExpenseTypeCategory = "Travel", SortOrder = 2 });
        await Api.Post("ExpenseTypesService", "SaveExpenseType", new { RecMode = "I", ExpenseTypeCode = b, ExpenseTypeDesc = "Meal", ExpenseTypeCategory = "Food", SortOrder = 1 });
        // The update changes the description to "Cab" and SortOrder to 3, and both are read back.
        Assert.Equal(0, (await Api.Post("ExpenseTypesService", "SaveExpenseType", new { RecMode = "U", ExpenseTypeCode = a, ExpenseTypeDesc = "Cab", ExpenseTypeCategory = "Travel", SortOrder = 3 })).Status);
        Api.Failed(await Api.Post("ExpenseTypesService", "SaveExpenseType", new { RecMode = "U", ExpenseTypeCode = a, ExpenseTypeDesc = Api.TooLong }));

        var row = Assert.Single((await Api.Post("ExpenseTypesService", "GetExpenseTypeMaster", new { ExpenseTypeCode = a })).Rows)!;
        Assert.Equal("Cab", (string?)row["ExpenseTypeDesc"]);
        Assert.Equal(3, (int)row["SortOrder"]!);
        Assert.True(Has(await Api.Post("ExpenseTypesService", "GetExpenseTypeMaster", ""), "ExpenseTypeCode", b));

        await Api.Post("ExpenseTypesService", "DeleteExpenseType", new { ExpenseTypeCode = b, LoggedInUserID = "admin" });
        Api.Failed(await Api.Post("ExpenseTypesService", "DeleteExpenseType", new { ExpenseTypeCode = Api.TooLong }));
        Assert.Empty((await Api.Post("ExpenseTypesService", "GetExpenseTypeMaster", new { ExpenseTypeCode = b })).Rows);
    }

    [Fact]
    public async Task Products_ListSaveUpdateDelete()
    {
        var ids = new List<int>();
        foreach (var name in new[] { Api.Unique("ERP "), Api.Unique("CRM ") })
            ids.Add((int)(await Api.Post("Products", "SaveProduct", new { ProductID = 0, ProductName = name, NAVProductDimCode = "P1" })).Rows[0]!["ProductID"]!);
        // The update sets a new name and NAVProductDimCode P9, and P9 is then read back.
        Assert.Equal(0, (await Api.Post("Products", "SaveProduct", new { ProductID = ids[0], ProductName = Api.Unique("HRM "), NAVProductDimCode = "P9" })).Status);
        Api.Failed(await Api.Post("Products", "SaveProduct", new { ProductID = ids[0], ProductName = Api.TooLong }));

        Assert.Equal("P9", (string?)Assert.Single((await Api.Post("Products", "GetProducts", new { ProductID = ids[0] })).Rows)!["NAVProductDimCode"]);
        Assert.True(Has(await Api.Post("Products", "GetProducts", ""), "ProductID", ids[1].ToString()));

        await Api.Post("Products", "DeleteProduct", new { ProductID = ids[1] });
        Api.Failed(await Api.Post("Products", "DeleteProduct", new { ProductID = "ERP" }));
        Assert.Empty((await Api.Post("Products", "GetProducts", new { ProductID = ids[1] })).Rows);
    }

    [Fact]
    public async Task ModulesAndSubmodules_ListSaveUpdateDelete()
    {
        var modules = new List<int>();
        foreach (var name in new[] { Api.Unique("Billing "), Api.Unique("Stock ") })
            modules.Add((int)(await Api.Post("Modules", "SaveModule", new { ModuleID = 0, ModuleName = name })).Rows[0]!["ModuleID"]!);
        string renamed = Api.Unique("Invoicing ");
        Assert.Equal(0, (await Api.Post("Modules", "SaveModule", new { ModuleID = modules[0], ModuleName = renamed })).Status);
        Assert.Equal(renamed, (string?)Assert.Single((await Api.Post("Modules", "GetModules", new { ModuleID = modules[0] })).Rows)!["ModuleName"]);
        Assert.True(Has(await Api.Post("Modules", "GetModules", ""), "ModuleID", modules[1].ToString()));

        var subs = new List<int>();
        // Both submodules start under modules[0]. Then subs[1] is renamed "Returns" and moved to
        // modules[1].
        foreach (var name in new[] { "Quotes", "Orders" })
            subs.Add((int)(await Api.Post("Submodules", "SaveSubModule", new { SubModuleID = 0, SubModuleName = name, ModuleID = modules[0] })).Rows[0]!["SubModuleID"]!);
        Assert.Equal(0, (await Api.Post("Submodules", "SaveSubModule", new { SubModuleID = subs[1], SubModuleName = "Returns", ModuleID = modules[1] })).Status);
        Api.Failed(await Api.Post("Submodules", "SaveSubModule", new { SubModuleID = subs[1], SubModuleName = Api.TooLong, ModuleID = modules[1] }));

        var all = await Api.Post("Submodules", "GetSubModules", "");
        // After the move, only "Quotes" remains under modules[0].
        var ofFirst = all.Rows.Where(r => (int)r!["ModuleID"]! == modules[0]).Select(r => (string?)r!["SubModuleName"]).ToList();
        Assert.Equal(new[] { "Quotes" }, ofFirst);
        var moved = Assert.Single((await Api.Post("Submodules", "GetSubModules", new { SubModuleID = subs[1] })).Rows)!;
        Assert.Equal(("Returns", modules[1]), ((string?)moved["SubModuleName"], (int)moved["ModuleID"]!));

        // The submodule is deleted first, then its new parent modules[1].
        await Api.Post("Submodules", "DeleteSubModule", new { SubModuleID = subs[1] });
        Api.Failed(await Api.Post("Submodules", "DeleteSubModule", new { SubModuleID = "Orders" }));
        Assert.Empty((await Api.Post("Submodules", "GetSubModules", new { SubModuleID = subs[1] })).Rows);
        await Api.Post("Modules", "DeleteModule", new { ModuleID = modules[1] });
        Assert.Empty((await Api.Post("Modules", "GetModules", new { ModuleID = modules[1] })).Rows);
    }

    [Fact]
    public async Task PreflightAnswersWithCorsHeaders()
    {
        // This test uses its own HttpClient rather than Api, with the base address taken from
        // GALVATIA_URL or a local default. The OPTIONS reply must carry exactly these three CORS
        // header values.
        using var client = new HttpClient { BaseAddress = new Uri(Environment.GetEnvironmentVariable("GALVATIA_URL") ?? "http://127.0.0.1:8080/") };
        using var response = await client.SendAsync(new HttpRequestMessage(HttpMethod.Options, "CurrenciesService.svc/GetCurrencies"));
        Assert.Equal("*", response.Headers.GetValues("Access-Control-Allow-Origin").Single());
        Assert.Equal("GET, POST", response.Headers.GetValues("Access-Control-Allow-Methods").Single());
        Assert.Equal("Content-Type, Accept", response.Headers.GetValues("Access-Control-Allow-Headers").Single());
    }
}
