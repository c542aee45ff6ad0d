// Stand-in for the studio's web server, which can't be had here: answers the more-apps screen's
// POST /in_app_ad.php with the ads of ads.txt ("platform|language|name|description|icon|url" a line)
// that match the posted platform and language, and GET /icons/NAME with that file of icons/.
// Usage: StudioServer PORT (it listens on 127.0.0.1; the game reaches it through http_proxy).
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

public static class StudioServer {
	public static void Main(string[] args) {
		string folder = AppContext.BaseDirectory;
		WebApplication app = WebApplication.Create();
		app.MapPost("/in_app_ad.php", (HttpRequest request) => string.Join("|", File.ReadLines(Path.Combine(folder, "ads.txt"))
			.Select(line => line.Split('|'))
			.Where(ad => ad[0] == request.Form["platform"] && ad[1] == request.Form["language"])
			.SelectMany(ad => ad.Skip(2))));
		app.MapGet("/icons/{name}", (string name) => {
			string icon = Path.Combine(folder, "icons", name);
			return File.Exists(icon) ? Results.File(icon, "image/png") : Results.NotFound();
		});
		app.Run("http://127.0.0.1:" + args[0]);
	}
}
