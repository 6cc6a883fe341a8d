// Stand-in for the academy's web service: the standalone start,
// e.g. dotnet run --project stubs/AcademyWebService -- --urls http://127.0.0.1:5080
AcademyWebService.AcademyService.Run(args);
