/*
 * Checks that a CalendarList grid filled from an encoded week raises no Change events, that
 * simulated mouse drags toggle hours and do raise Change, and that the edited grid encodes back to
 * the expected string. The nested subclass exists only to reach the protected mouse handlers, so
 * drags can be replayed at cell centres.
 */
using System.Windows.Forms;
using selmcrmi;
using Xunit;

namespace CommonUtils.Tests
{
    public class CalendarListTests
    {
        private class Calendar : CalendarList
        {
            // Default size: hours are 14 pixels wide from x = 40, days 18 pixels high from y = 16.
            public void Drag(int day, int fromHour, int toHour)
            {
                // The +7 and +9 offsets aim at the centre of a 14 by 18 cell; for day 1, hour 9
                // the press lands at (40+126+7, 16+18+9) = (173, 43).
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 40 + fromHour * 14 + 7, 16 + day * 18 + 9, 0));
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, 40 + toHour * 14 + 7, 16 + day * 18 + 9, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 40 + toHour * 14 + 7, 16 + day * 18 + 9, 0));
            }
        }

        [Fact]
        public void TheGridReadFromAStoredWeekIsEditedByMouseAndEncodesBack()
        {
            NormalOpTimeEncoder encoder = new NormalOpTimeEncoder("0,1fe00,1fe00,1fe00,1fe00,1fe00,800001,");
            using (Calendar calendarList = new Calendar())
            {
                int changes = 0;
                calendarList.Change += delegate { changes++; };
                for (int day = 0; day < 7; day++)
                    for (int hour = 0; hour < 24; hour++)
                        calendarList[day, hour] = encoder[day, hour];
                // Filling cells through the indexer must not count as a user edit, otherwise every
                // load would report changes.
                Assert.Equal(0, changes);

                // Sunday 9-10 switched on; Monday 9 was on, so dragging from it to 10 switches both off.
                calendarList.Drag(0, 9, 10);
                calendarList.Drag(1, 9, 10);
                Assert.Equal(4, changes);

                NormalOpTimeEncoder saved = new NormalOpTimeEncoder("");
                for (int day = 0; day < 7; day++)
                    for (int hour = 0; hour < 24; hour++)
                        saved[day, hour] = calendarList[day, hour];
                // Only the first two fields, Sunday and Monday, differ from the input string; the
                // other days round-trip unchanged.
                Assert.Equal("600,1f800,1fe00,1fe00,1fe00,1fe00,800001,", saved.ToString());
            }
        }
    }
}
