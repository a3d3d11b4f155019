/*
 * Loads this assembly into NUnit's runner with default settings and no filter, then walks the
 * result tree depth-first and prints only leaf test cases.
 */
using System;
using System.Collections.Generic;
using NUnit.Framework.Api;
using NUnit.Framework.Interfaces;
using NUnit.Framework.Internal;

// Runs the tests of this assembly and prints each test's result, then "N passed, N failed".
static class Program
{
    static void Print(ITestResult result)
    {
        if (!result.Test.IsSuite)
            Console.WriteLine(result.ResultState.Status + " " + result.Test.FullName + " " + result.Message);
        foreach (ITestResult child in result.Children)
            Print(child);
    }

    [STAThread]
    static int Main()
    {
        var runner = new NUnitTestAssemblyRunner(new DefaultTestAssemblyBuilder());
        runner.Load(typeof(Program).Assembly, new Dictionary<string, object>());
        ITestResult result = runner.Run(TestListener.NULL, TestFilter.Empty);
        Print(result);
        Console.WriteLine(result.PassCount + " passed, " + result.FailCount + " failed");
        // Exit code 0 needs no failures and at least one pass, so an empty run counts as a
        // failure; the return below is never reached.
        Environment.Exit(result.FailCount == 0 && result.PassCount > 0 ? 0 : 1);// 更新线程不是后台线程时也要结束
        return 0;
    }
}
