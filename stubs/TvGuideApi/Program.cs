// Stand-in for the TV guide web API that UrlContant names: answers its six endpoints from
// data.json, laying each channel's daily schedule over the days around today.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace TvGuideApi
{
    public record Group(int id, string name);
    public record Provider(int id, int parentId, string name, string image, string ident00, bool is_LoadProgram);
    public record Channel(int id, int nhaCungCapId, string name, string image, string ident00, string channelCode, string[][] schedule);
    public record Data(Group[] parents, Provider[] providers, Channel[] channels);
    public record Slot(int id, string name, string genres, DateTime showingTime, Channel channel);

    /// <summary>
    /// The body that the app posts (its ChannelPost).
    /// </summary>
    public record ChannelPost(DateTime dateTime, string NhaCungCapId, int ChannelId, bool Is_LoadProgram, string Key, bool Is_All);

    public static class Program
    {
        const int DaysAround = 7;
        public const int HoursAhead = 3;

        public static void Main(string[] args) => Build(args).Run();

        public static WebApplication Build(string[] args)
        {
            var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
            var app = WebApplication.CreateBuilder(args).Build();

            app.MapGet("/api/nha-cung-cap/list", () => data.providers.Select(p => new
            {
                p.id, p.name, p.image, p.ident00, p.is_LoadProgram,
                parent = data.parents.Where(g => g.id == p.parentId).Select(g => new { g.id, g.name }).FirstOrDefault()
            }));

            app.MapPost("/api/nha-cung-cap/List-Channel-By-Id", (ChannelPost post) => data.channels
                .Where(c => c.nhaCungCapId.ToString() == post.NhaCungCapId)
                .Select(c => new
                {
                    c.id, c.name, c.image, c.ident00, c.nhaCungCapId, c.channelCode,
                    programs = post.Is_LoadProgram ? Programs(c).Where(s => s.showingTime.Date == post.dateTime.Date).Select(Show) : null
                }));

            app.MapPost("/api/channel/Get-List-Program", (ChannelPost post) =>
                Programs(data.channels, post.ChannelId).Where(s => s.showingTime.Date == post.dateTime.Date).Select(Show));

            app.MapPost("/api/channel/Get-List-Program-Favorite", (ChannelPost post) =>
                Programs(data.channels, post.ChannelId).Where(s => s.showingTime.Date >= post.dateTime.Date).Select(Show));

            app.MapPost("/api/channel/Get-List-Program-By-Key", (ChannelPost post) => data.channels.SelectMany(Programs)
                .Where(s => post.Is_All || s.showingTime >= DateTime.Today)
                .Where(s => Holds(s.name, post.Key) || Holds(s.genres, post.Key))
                .Select(ShowWithChannel));

            app.MapGet("/api/channel/Get-List-Program-By-Time", () =>
            {
                var now = DateTime.Now;
                return data.channels.SelectMany(c =>
                {
                    var slots = Programs(c).ToList();
                    var onAir = slots.LastOrDefault(s => s.showingTime <= now);
                    return slots.Where(s => s == onAir || (s.showingTime > now && s.showingTime <= now.AddHours(HoursAhead)));
                }).Select(ShowWithChannel);
            });

            return app;
        }

        static bool Holds(string text, string key) => text != null && text.Contains(key ?? "", StringComparison.OrdinalIgnoreCase);

        static IEnumerable<Slot> Programs(IEnumerable<Channel> channels, int channelId) =>
            channels.Where(c => c.id == channelId).SelectMany(Programs);

        /// <summary>
        /// The channel's daily schedule ("HH:mm", name, genres) laid over the days around today.
        /// </summary>
        static IEnumerable<Slot> Programs(Channel channel)
        {
            for (var day = -DaysAround; day <= DaysAround; day++)
            {
                for (var i = 0; i < channel.schedule.Length; i++)
                {
                    var entry = channel.schedule[i];
                    var time = DateTime.Today.AddDays(day) + TimeSpan.Parse(entry[0]);
                    yield return new Slot(channel.id * 10000 + (day + DaysAround) * 100 + i, entry[1], entry[2] == "" ? null : entry[2], time, channel);
                }
            }
        }

        static object Show(Slot s) => new { s.id, s.name, s.genres, s.showingTime };

        static object ShowWithChannel(Slot s) => new { s.id, s.name, s.genres, s.showingTime, channel = new { s.channel.id, s.channel.name } };
    }
}
