// Stand-in for the label-service backend: sign-in, sessions and version rows. A plain stand-in,
// not a rebuilt sign-in service: one seeded member table, sessions kept in memory.
namespace LabelService
{
    public static class Session
    {
        public static void Register(Dictionary<string, Handler> handlers)
        {
            handlers["LoginAuth"] = new Handler(false, r => Login(r, r["SECEmail"], r["SECPassword"], true));
            handlers["LoginSassMember"] = new Handler(false, r => Login(r, r["SECUserEmail"], "", false));
            handlers["GetUserTokenID"] = new Handler(false, TokenInfo);
            handlers["MemberLogout"] = new Handler(false, Logout);
            handlers["GetVersion"] = new Handler(false, r => r.Store.Table("versions").Where(v => v.Get("dsvModule") == r["dsvModule"]).ToList());
        }

        /// <summary>
        /// OK with a new session, FAIL for an unknown member or a wrong password, DUPLICATE when the
        /// member has a live session and ForceLogin is not Y (Y ends the old session).
        /// </summary>
        static object Login(Req r, string email, string password, bool checkPassword)
        {
            Row member = r.Store.Table("members").FirstOrDefault(m => m.Get("email") == email);
            if (member == null || (checkPassword && member.Get("password") != password))
            {
                return new Row { ["result"] = "FAIL", ["msg"] = "이메일 또는 비밀번호가 올바르지 않습니다." };
            }
            List<Row> sessions = r.Store.Table("sessions");
            if (sessions.Any(s => s.Get("hmtMemberID") == member.Get("hmtMemberID")))
            {
                if (r["ForceLogin"] != "Y")
                {
                    return new Row { ["result"] = "DUPLICATE", ["msg"] = "이미 로그인된 계정입니다." };
                }
                sessions.RemoveAll(s => s.Get("hmtMemberID") == member.Get("hmtMemberID"));
            }
            var session = new Row
            {
                ["hmtTokenID"] = Guid.NewGuid().ToString("N"),
                ["token"] = Guid.NewGuid().ToString("N"),
                ["hmtMemberID"] = member.Get("hmtMemberID"),
                ["hmmNM"] = member.Get("hmmNM"),
                ["SellerCD"] = member.Get("SellerCD"),
            };
            sessions.Add(session);
            return new Row(session) { ["result"] = "OK", ["msg"] = "OK" };
        }

        /// <summary>The member's four keys for a live TokenID, otherwise the literal null.</summary>
        static object TokenInfo(Req r)
        {
            Row session = r.Store.Table("sessions").FirstOrDefault(s => s.Get("hmtTokenID") == r["TokenID"]);
            if (session == null)
            {
                return null;
            }
            return new Row
            {
                ["hmmNM"] = session.Get("hmmNM"),
                ["hmtTokenID"] = session.Get("hmtTokenID"),
                ["hmtMemberID"] = session.Get("hmtMemberID"),
                ["SellerCD"] = session.Get("SellerCD"),
            };
        }

        static object Logout(Req r)
        {
            int ended = r.Store.Table("sessions").RemoveAll(s => s.Get("hmtTokenID") == r["TokenID"] && s.Get("hmtMemberID") == r["UserID"]);
            return new Row { ["msg"] = ended > 0 ? "LOGOUT" : "NO-SESSION" };
        }
    }
}
