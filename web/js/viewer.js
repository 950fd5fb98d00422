// Client script of the viewer pages: date picker, session-timeout warning, login-as list.

function byId(id) {
    return document.getElementById(id) || document.querySelector('[id$="_' + id + '"]');
}

// Today's date; the master page creates it as "today" for the date picker.
function getToday() {
    var now = new Date();
    this.year = now.getFullYear();
    this.month = now.getMonth();
    this.day = now.getDate();
}

function formatDate(year, month, day) {
    var pad = function (n) { return (n < 10 ? '0' : '') + n; };
    return date_format.replace('yyyy', year).replace('MM', pad(month + 1)).replace('dd', pad(day));
}

// Date picker: shows the month of "today" under the image and writes the picked date into element_id.
function showCalendar(image, textboxId) {
    element_id = byId(textboxId);
    drawCalendar(today.year, today.month, image);
    return false;
}

function drawCalendar(year, month, image) {
    var box = document.getElementById('divCalendar');
    if (image) {
        var r = image.getBoundingClientRect();
        box.style.left = (r.left + window.pageXOffset) + 'px';
        box.style.top = (r.bottom + window.pageYOffset) + 'px';
    }
    var count = daysInMonth[month] + (month == 1 && year % 4 == 0 && (year % 100 != 0 || year % 400 == 0) ? 1 : 0);
    var html = '<table><tr><td><a href="#" onclick="return moveCalendar(' + year + ',' + (month - 1) + ')">&lt;</a></td>'
        + '<td colspan="5" align="center">' + months[month] + ' ' + year + '</td>'
        + '<td><a href="#" onclick="return moveCalendar(' + year + ',' + (month + 1) + ')">&gt;</a></td></tr><tr>';
    for (var d = 0; d < 7; d++) html += '<th>' + days[d] + '</th>';
    html += '</tr><tr>';
    var first = new Date(year, month, 1).getDay();
    for (var i = 0; i < first; i++) html += '<td></td>';
    for (var day = 1; day <= count; day++) {
        if ((first + day - 1) % 7 == 0 && day > 1) html += '</tr><tr>';
        html += '<td><a href="#" onclick="return pickDate(' + year + ',' + month + ',' + day + ')">' + day + '</a></td>';
    }
    box.innerHTML = html + '</tr></table>';
    box.style.display = 'block';
}

function moveCalendar(year, month) {
    if (month < 0) { year--; month = 11; }
    if (month > 11) { year++; month = 0; }
    drawCalendar(year, month, null);
    return false;
}

function pickDate(year, month, day) {
    element_id.value = formatDate(year, month, day);
    document.getElementById('divCalendar').style.display = 'none';
    return false;
}

// Session-timeout warning: after hidTimeout minutes the warning page opens; Continue calls
// clrTimeout, Logout calls Timeout.
var timeoutTimer, timeoutMinutes, appRoot;

function pageLoad(hiddenId, root) {
    timeoutMinutes = parseInt(document.getElementById(hiddenId).value, 10) || 1;
    appRoot = root;
    var alertField = document.getElementById('__ALERT');
    if (alertField) alert(alertField.value);
    clrTimeout();
}

function clrTimeout() {
    document.getElementById('frmTimeout').style.display = 'none';
    clearTimeout(timeoutTimer);
    timeoutTimer = setTimeout(function () {
        var frame = document.getElementById('frmTimeout');
        frame.src = appRoot + 'dialog.aspx';
        frame.style.display = 'block';
    }, timeoutMinutes * 60000);
}

function Timeout() {
    window.location = appRoot + 'Logout.aspx';
}

// Login as a department: the badge number is not used then.
function onSelect() {
    var list = byId('ddlLoginAs');
    var badge = byId('txtUserID');
    badge.disabled = list.value != 'User';
    if (badge.disabled) badge.value = '';
}

// Attendance remark: the pencil shows the row's remark list and save button; saving puts the row
// and the chosen remark into hidSave and hidRemark and posts back through btnSave.
function editRemark(image) {
    var cell = image.parentNode;
    cell.querySelector('select').style.display = '';
    cell.querySelector('[id*="imgSave"]').style.display = '';
    return false;
}

function saveRemark(image) {
    byId('hidSave').value = image.getAttribute('row');
    byId('hidRemark').value = image.parentNode.querySelector('select').value;
    byId('btnSave').click();
    return false;
}

// Audit list: clicks the refresh button every txtSecond seconds when a number is set there.
function startRefresh(secondsId, buttonId) {
    var seconds = parseInt(byId(secondsId).value, 10);
    if (seconds > 0) setTimeout(function () { byId(buttonId).click(); }, seconds * 1000);
}
