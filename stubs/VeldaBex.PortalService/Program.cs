// Stand-in for the portal's own back-end server (which cannot be had): a minimal API over an
// in-memory store filled from seed.json, with an OpenID Connect sign-in stand-in in the same process.
using Microsoft.AspNetCore.Authentication.JwtBearer;
using VeldaBex.PortalService;
using VeldaBex.PortalService.Auth;
using VeldaBex.PortalService.Endpoints;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5100");

var tokens = new Tokens();
builder.Services.AddSingleton(tokens);
builder.Services.AddSingleton<Store>();
builder.Services.AddCors(o => o.AddDefaultPolicy(p => p.AllowAnyOrigin().AllowAnyHeader().AllowAnyMethod()));
builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme).AddJwtBearer(tokens.ConfigureBearer);
builder.Services.AddAuthorization();

var app = builder.Build();
app.Services.GetRequiredService<Store>(); // load seed.json now, so a broken seed fails at start
app.UseCors();
app.UseAuthentication();
app.UseAuthorization();

var pub = app.MapGroup("/public");
var api = app.MapGroup("/api").RequireAuthorization();
OidcEndpoints.Map(app);
PublicEndpoints.Map(api, pub);
UserEndpoints.Map(api, pub);
UserManagementEndpoints.Map(api, pub);
DashboardEndpoints.Map(api, pub);
CompanyEndpoints.Map(api, pub);
SettingsEndpoints.Map(api, pub);
AttachmentEndpoints.Map(api, pub);
RegistrationEndpoints.Map(api, pub);
CpvEndpoints.Map(api, pub);
CategoryEndpoints.Map(api, pub);
MessagesEndpoints.Map(api, pub);
UserRegistrationEndpoints.Map(api, pub);
InvitationEndpoints.Map(api, pub);
QuestionnaireEndpoints.Map(api, pub);
CompanyProfileEndpoints.Map(api, pub);
QuestionnaireReplyEndpoints.Map(api, pub);
SupplierRegistryEndpoints.Map(api, pub);

app.Run();

public partial class Program { }
