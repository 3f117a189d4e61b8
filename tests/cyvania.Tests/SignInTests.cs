/*
 * Checks sign-in, duplicate-session and logout answers against the label service that the shared
 * fixture starts. Each test first calls StationFixture.SignIn, which forces out any earlier
 * session and refills the static User fields, so no test depends on another's leftover session.
 */
using MELBELIO.RESTAPI;
using Xunit;

namespace cyvania.Tests
{
    [Collection("station")]
    public class SignInTests
    {
        [Fact]
        public void Login_TokenIdGivesBackTheSameMember()
        {
            StationFixture.SignIn();

            var member = GetUserToken.RequestLogin(User.USER_TOKEN_ID);

            // The tuple compare checks ID, name and seller code together, so a failure shows all
            // three.
            Assert.Equal((User.USER_ID, User.USER_NAME, User.SellerCD), (member["hmtMemberID"], member["hmmNM"], member["SellerCD"]));
        }

        [Fact]
        public void Login_WrongPasswordFails_SecondLoginIsDuplicateUnlessForced()
        {
            StationFixture.SignIn();

            // A wrong password answers FAIL even with forcing set to "Y".
            Assert.Equal("FAIL", GetUserAPI.RequestLogin(StationFixture.Email, "wrong", "Y")["result"]);
            // With "N", a live session turns a correct login into DUPLICATE, and the next line
            // shows the earlier token still resolves.
            Assert.Equal("DUPLICATE", GetUserAPI.RequestLogin(StationFixture.Email, StationFixture.Password, "N")["result"]);
            Assert.NotNull(GetUserToken.RequestLogin(User.USER_TOKEN_ID));
            Assert.Equal("OK", GetUserAPI.RequestLogin(StationFixture.Email, StationFixture.Password, "Y")["result"]);
            // User.USER_TOKEN_ID still holds the earlier token, so the forced login above has
            // ended that session.
            Assert.Null(GetUserToken.RequestLogin(User.USER_TOKEN_ID));
        }

        [Fact]
        public void Logout_EndsTheSession_AndDataCallsAreRefused()
        {
            StationFixture.SignIn();

            LogoutUserAPI.RequestLogout(User.USER_ID, User.USER_TOKEN_ID);

            Assert.Null(GetUserToken.RequestLogin(User.USER_TOKEN_ID));
            // APIBuilder's jump to the login page cannot run here, so the refusal itself comes back.
            Assert.Equal("FAIL", GetCommonCattleInfoAPI.Request("002012345678")["result"]);
        }
    }
}
