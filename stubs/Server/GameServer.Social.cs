// Stand-in game server, the social part: the world chat (one list for everybody, new messages pushed to the other
// clients), the ranking by cups (everybody's or a country's), feedback, linking a device by a code, the system news and
// each player's mail (a welcome award and one login award a day), and the defenders' awards of the battles fought against
// a player and the looks at the player's castle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Server;

public partial class GameServer
{
    /// <summary>A player's mail and defence records as the server keeps them.</summary>
    public sealed class Mailbox
    {
        public readonly List<email> Mails = new();
        public readonly List<battle_info> Defences = new();
        /// <summary>When another player looked at the castle (a scouting or a visit).</summary>
        public readonly List<DateTime> Spied = new();
        public readonly List<string> Feedbacks = new();
        public DateTime LastFeedback = DateTime.MinValue;
        public DateTime LastChat = DateTime.MinValue;
        public DateTime LastShare = DateTime.MinValue;
        /// <summary>The day of the last login award and how many days in a row it was given.</summary>
        public DateTime AwardDay = DateTime.MinValue;
        public int AwardDays;
    }

    /// <summary>Seconds between two chat messages, and between two shared reports, of one player.</summary>
    public int ChatInterval = 5;
    public int ShareInterval = 60;
    public int FeedbackInterval = 60;
    public const int ChatHistory = 30;
    public const int ChatLength = 140;
    public const int RankingSize = 50;
    public const int WelcomeDiamonds = 50;
    public const int LinkCodeMinutes = 10;

    /// <summary>The system news every player reads; the server starts with a greeting.</summary>
    public readonly List<news_info> News = new()
    {
        new news_info
        {
            System_news_id = 1, Type = 0, Title = "Welcome to the islands", Content = "Build your castle, scout the islands and rise in the ranking.",
            Send_time = Date(DateTime.UtcNow), Dead_line = Date(DateTime.UtcNow.AddYears(1)), News_icon = "", Url = "",
        },
    };

    private readonly List<new_chat_message> chat = new();
    private readonly Dictionary<long, Mailbox> mailboxes = new();
    private readonly Dictionary<string, KeyValuePair<long, DateTime>> linkCodes = new();
    private long nextMessageId = 1;
    private long nextMailId = 1;
    private long nextDetailId = 1;

    /// <summary>The player's mailbox, made on first use with the welcome award in it.</summary>
    public Mailbox Mail(PlayerState p)
    {
        lock (mailboxes)
        {
            if (!mailboxes.TryGetValue(p.Id, out Mailbox m))
            {
                mailboxes[p.Id] = m = new Mailbox();
                m.Mails.Add(new email
                {
                    Email_id = nextMailId++, Type = email_type.EMAIL_TYPE_AWARD, Title = "Welcome, " + p.Name,
                    Content = "A gift for your first days as a lord.", Send_time = Date(p.CreatedAt),
                    Reward = new cost { Diamond = WelcomeDiamonds },
                });
            }
            return m;
        }
    }

    // ---- world chat ----

    public override chat_config get_chat_config() => new() { Chat_interval = ChatInterval, Share_interval = ShareInterval };

    /// <summary>
    /// A message (or a shared report of a battle the server holds) gets the next id; a message too long, empty or
    /// too soon after the sender's last one is refused.
    /// </summary>
    public override long world_chat(string message, long report_id)
    {
        PlayerState p = LoggedIn();
        Mailbox m = Mail(p);
        if (string.IsNullOrWhiteSpace(message) || (report_id <= 0 && message.Length > ChatLength))
            throw new chat_exception { Error_code = chat_errcode.OTHERS };
        if (report_id > 0 && !ReportExists(report_id))
            throw new chat_exception { Error_code = chat_errcode.BATTLE_REPORT_EXP };
        lock (chat)
        {
            DateTime last = report_id > 0 ? m.LastShare : m.LastChat;
            if (Now - last < TimeSpan.FromSeconds(report_id > 0 ? ShareInterval : ChatInterval))
                throw new chat_exception { Error_code = chat_errcode.SEND_CHAT_MESSAGE_QUICKLY };
            if (report_id > 0) m.LastShare = Now;
            else m.LastChat = Now;
            var msg = new new_chat_message
            {
                Message_id = nextMessageId++, Player_id = p.Id, Player_name = p.Name, Message = message,
                Report_id = report_id, Send_time = (int)(Now - DateTime.UnixEpoch).TotalSeconds,
            };
            chat.Add(msg);
            Notifier?.PushToOthers(msg);
            return msg.Message_id;
        }
    }

    /// <summary>The newest messages after the given id, newest first.</summary>
    public override chat_message_list get_chat_history(long last_message_id)
    {
        LoggedIn();
        lock (chat)
            return new chat_message_list
            {
                Message_list = chat.Where(c => c.Message_id > last_message_id).Reverse().Take(ChatHistory).ToList(),
            };
    }

    private bool ReportExists(long report_id)
    {
        lock (battleRecords)
            return battleRecords.Values.Any(r => r.Reports.ContainsKey(report_id));
    }

    // ---- ranking ----

    /// <summary>
    /// Players by cups, then level: "0" is everybody, another area (a country code) its players. A game asks for the
    /// national list of its own country, which the server keeps as its player's area.
    /// </summary>
    public override ranking_list get_ranking_list(string area)
    {
        PlayerState me = LoggedIn();
        if (area != "0")
            me.Area = area;
        List<PlayerState> ranked = Players.Where(p => area == "0" || p.Area == area)
            .OrderByDescending(p => p.Pk).ThenByDescending(p => p.Level).ThenBy(p => p.Id).Take(RankingSize).ToList();
        return new ranking_list
        {
            Top_ranking_list = ranked.Select((p, i) => new ranking_info
            {
                Rank = i + 1, Player_id = p.Id, Nickname = p.Name, Level = p.Level, Cups = p.Pk, Champion = 0,
            }).ToList(),
        };
    }

    /// <summary>A castle visit (island 0): the visited player's city as it stands, its troops at home; the host is told of the look.</summary>
    private pvp_battle_data Visit(long player_id)
    {
        PlayerState host = Players.FirstOrDefault(p => p.Id == player_id) ?? throw new raw_exception { Msg = "no player " + player_id };
        CityState c = CityOf(host);
        if (host != LoggedIn())
            Spy(host);
        return new pvp_battle_data
        {
            Defender_editor_objects = new player_editor_objects { Player_id = host.Id, Objects = c.Objects.Values.ToList() },
            Defender_forces = new defender_forces { Own_forces = new(), Garrison_forces = new() },
            Attacker_tactics = new(), Defender_tactics = new(), Attacker_addition = new attacker_addition(),
            Defender_addition = new defender_addition(), Constructing_buildings = new(), Auto_fight_level = host.Level,
            Defender_level = host.Level, Defender_pk = host.Pk, Reward_pk = 0,
        };
    }

    // ---- feedback ----

    /// <summary>Kept with the player's other reports; refused when too soon after the last or holding control characters.</summary>
    public override void feedback(string message, string image_title, byte[] image, byte[] log)
    {
        Mailbox m = Mail(LoggedIn());
        lock (m)
        {
            if (Now - m.LastFeedback < TimeSpan.FromSeconds(FeedbackInterval))
                throw new feedback_exception { Error_code = feedback_errcode.SEND_QUICKLY };
            if (string.IsNullOrEmpty(message) || message.Any(c => char.IsControl(c) && c != '\n'))
                throw new feedback_exception { Error_code = feedback_errcode.MESSAGE_ILLEGAL_CHARACTER };
            m.LastFeedback = Now;
            m.Feedbacks.Add(message + " (image " + (image?.Length ?? 0) + " bytes, log " + (log?.Length ?? 0) + " bytes)");
        }
    }

    // ---- linking a second device ----

    /// <summary>A code the new device enters to play as this player; it holds for LinkCodeMinutes.</summary>
    public override string wait_new_device()
    {
        PlayerState p = LoggedIn();
        lock (linkCodes)
        {
            string code;
            do code = Random.Shared.Next(100000, 1000000).ToString();
            while (linkCodes.ContainsKey(code));
            linkCodes[code] = new KeyValuePair<long, DateTime>(p.Id, Now.AddMinutes(LinkCodeMinutes));
            return code;
        }
    }

    /// <summary>The device's account becomes the code's player from its next login; the code is used up.</summary>
    public override int bind_old_device(string bind_token, string channel_user_id, account_channel account_channel)
    {
        LoggedIn();
        lock (linkCodes)
        {
            if (bind_token == null || !linkCodes.TryGetValue(bind_token.Trim(), out var link) || link.Value < Now
                || string.IsNullOrWhiteSpace(channel_user_id))
                throw new account_exception { Msg = "unknown or expired link code" };
            linkCodes.Remove(bind_token.Trim());
            lock (gate)
                accounts[channel_user_id] = accounts.Values.First(p => p.Id == link.Key);
            return 1;
        }
    }

    // ---- news and mail ----

    public override system_news_list get_news_list()
    {
        LoggedIn();
        lock (News)
            return new system_news_list { News_list = News.ToList() };
    }

    /// <summary>The player's mail; the first call of a day adds that day's login award (day 1..7, again from 1).</summary>
    public override email_list get_email_list()
    {
        PlayerState p = LoggedIn();
        Mailbox m = Mail(p);
        lock (m)
        {
            DateTime today = Now.Date;
            if (m.AwardDay < today)
            {
                m.AwardDays = m.AwardDay == today.AddDays(-1) ? m.AwardDays % Tables.Rows("login_award").Count + 1 : 1;
                m.AwardDay = today;
                m.Mails.Add(new email
                {
                    Email_id = nextMailId++, Type = (email_type)(100 + m.AwardDays), Title = "", Content = "",
                    Send_time = Date(Now), Reward = new cost(),
                });
            }
            return new email_list { Emails = m.Mails.ToList() };
        }
    }

    /// <summary>An award mail pays its reward (resources up to the storage), a login award its day's diamonds; the mail goes.</summary>
    public override email_reward take_email_reward(long email_id)
    {
        PlayerState p = LoggedIn();
        Mailbox m = Mail(p);
        lock (m)
        {
            email mail = m.Mails.FirstOrDefault(e => e.Email_id == email_id);
            if (mail == null || mail.Type == email_type.EMAIL_TYPE_NOTICE)
                throw new take_email_reward_exception { Error_code = 1 };
            cost reward = mail.Reward;
            if (mail.Type != email_type.EMAIL_TYPE_AWARD)
            {
                JsonElement? day = Tables.Row("login_award", (int)mail.Type % 100);
                reward = new cost { Diamond = day?.Int("diamond") ?? 0 };
            }
            m.Mails.Remove(mail);
            Earn(p, reward);
            return new email_reward { Email_id = email_id, Reward = reward };
        }
    }

    // ---- defences ----

    /// <summary>
    /// Records a battle fought against a player's castle for that player's military log: a held castle earns its
    /// defender diamonds by the attacker's level, a fallen one loses the loot.
    /// </summary>
    public battle_info RecordDefence(long defender_id, long report_id, string attacker_name, int attacker_level, int attacker_pk,
        bool attacker_won, cost loot)
    {
        PlayerState defender = Players.First(p => p.Id == defender_id);
        Mailbox m = Mail(defender);
        lock (m)
        {
            var info = new battle_info
            {
                Detail_id = nextDetailId++, Report_id = report_id, Island_id = 0, Enemy_type = enemy_type.Pvp,
                Is_attacker_won = attacker_won ? 1 : 0, Attacker_name = attacker_name, Attacker_level = attacker_level,
                Attacker_pk = attacker_pk, Attacker_forces = new attacker_forces { Own_forces = new(), Mercenaries = new(), Support = new() },
                Attacker_loses = new attacker_forces { Own_forces = new(), Mercenaries = new(), Support = new() },
                Defender_lost_resource = attacker_won ? loot : new cost(), Defender_get_diamond = attacker_won ? 0 : Math.Max(1, attacker_level),
                Defender_get_diamond_settled = 0, Create_time = Date(Now),
            };
            m.Defences.Add(info);
            Notifier?.PushTo(defender_id, new new_enemy_activity_notify { New_activity_count = 1 });
            return info;
        }
    }

    /// <summary>The calling player's castle defences recorded after the given time: those lost and those held.</summary>
    public (int lost, int held) DefenceCounts(DateTime since)
    {
        Mailbox m = Mail(LoggedIn());
        lock (m)
        {
            List<battle_info> fresh = m.Defences.Where(d => Time(d.Create_time) > since).ToList();
            return (fresh.Count(d => d.Is_attacker_won == 1), fresh.Count(d => d.Is_attacker_won != 1));
        }
    }

    /// <summary>Another player looks at the player's castle.</summary>
    private void Spy(PlayerState p)
    {
        Mailbox m = Mail(p);
        lock (m)
            m.Spied.Add(Now);
    }

    /// <summary>When the calling player's castle was looked at.</summary>
    public List<DateTime> Spied()
    {
        Mailbox m = Mail(LoggedIn());
        lock (m)
            return m.Spied.ToList();
    }

    /// <summary>The calling player's defence records, newest first.</summary>
    public List<battle_info> Defences()
    {
        Mailbox m = Mail(LoggedIn());
        lock (m)
            return m.Defences.AsEnumerable().Reverse().ToList();
    }

    /// <summary>Pays a held defence's diamonds once: the diamonds, or 0 for a record not the caller's, without award or paid.</summary>
    public override int settle_defender_award(long battle_detail_id)
    {
        PlayerState p = LoggedIn();
        Mailbox m = Mail(p);
        lock (m)
        {
            battle_info info = m.Defences.FirstOrDefault(d => d.Detail_id == battle_detail_id);
            if (info == null || info.Defender_get_diamond <= 0 || info.Defender_get_diamond_settled == 1)
                return 0;
            info.Defender_get_diamond_settled = 1;
            p.Diamond += info.Defender_get_diamond;
            return info.Defender_get_diamond;
        }
    }
}
