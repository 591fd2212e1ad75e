// Stand-in for the sign-in service, which no part holds: the program checks tokens but issues none.
// Adds the user to the "Customer" collection when missing, then prints the user's id and a JWT
// signed with the program's JwtSettings (read from Jaltevel.WebAPI.Host/appsettings.json).
// Usage: dotnet run --project stubs/SignIn -- <userName> <Customer|Support>
using System.Security.Claims;
using System.Text;
using Jaltevel.WebAPI.Data.Entities;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

if (args.Length != 2)
{
    Console.Error.WriteLine("Usage: dotnet run --project stubs/SignIn -- <userName> <Customer|Support>");
    return 2;
}
var (userName, role) = (args[0], args[1]);
var configuration = new ConfigurationBuilder().SetBasePath(AppContext.BaseDirectory)
    .AddJsonFile("appsettings.json").AddEnvironmentVariables().Build();
var database = configuration.GetSection("WebApiDB");
var services = new ServiceCollection().AddLogging();
services.AddIdentityCore<Customer>()
    .AddMongoDbStores<Customer, Roles, Guid>(database["ConnectionString"]!, database["DatabaseName"]!);
using var provider = services.BuildServiceProvider();
var users = provider.GetRequiredService<UserManager<Customer>>();

var user = await users.FindByNameAsync(userName);
if (user == null)
{
    user = new Customer { UserName = userName };
    var result = await users.CreateAsync(user);
    if (!result.Succeeded)
    {
        Console.Error.WriteLine(string.Join(" ", result.Errors.Select(e => e.Description)));
        return 1;
    }
}

// The claim types are the long URIs that AuthorizationHubFilter reads from the payload.
var jwtSettings = configuration.GetSection("JwtSettings");
var token = new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
{
    Issuer = jwtSettings["validIssuer"],
    Audience = jwtSettings["validAudience"],
    Expires = DateTime.UtcNow.AddHours(8),
    Claims = new Dictionary<string, object> { [ClaimTypes.Name] = userName, [ClaimTypes.Role] = role },
    SigningCredentials = new SigningCredentials(
        new SymmetricSecurityKey(Encoding.UTF8.GetBytes(jwtSettings["jwtSecret"]!)), SecurityAlgorithms.HmacSha256)
});
Console.WriteLine(user.Id);
Console.WriteLine(token);
return 0;
