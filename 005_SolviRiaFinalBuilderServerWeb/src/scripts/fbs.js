// Client functions the master page, Default.aspx and the site's controls call.
function ToggleVisibility(id) {
    var panel = document.getElementById(id);
    var show = panel.style.visibility != 'visible';
    panel.style.visibility = show ? 'visible' : 'hidden';
    ToggleSelectsOnStartup(id);
    return show;
}

// Drop-down lists outside a shown panel are hidden so they cannot show through it.
function ToggleSelectsOnStartup(id) {
    var panel = document.getElementById(id);
    var selects = document.getElementsByTagName('select');
    for (var i = 0; i < selects.length; i++)
        if (!panel.contains(selects[i]))
            selects[i].style.visibility = panel.style.visibility == 'visible' ? 'hidden' : '';
}

// The heading link of a project group folds the group's projects in and out.
function GroupSetup() {
    var links = document.querySelectorAll('a.toggleStatus');
    for (var i = 0; i < links.length; i++)
        links[i].onclick = function () {
            var content = this.parentNode.nextElementSibling;
            if (content) content.style.display = content.style.display == 'none' ? '' : 'none';
            return false;
        };
}

function AddRowHighlighting() {
    var rows = document.querySelectorAll('table.projects tr');
    for (var i = 0; i < rows.length; i++) {
        rows[i].onmouseover = function () { this.style.backgroundColor = '#eef3f8'; };
        rows[i].onmouseout = function () { this.style.backgroundColor = ''; };
    }
}

// Stops the AJAX timers that refresh the status, so a start prompt is not redrawn while open.
function StopStatusTimer() {
    if (typeof Sys == 'undefined') return;
    var components = Sys.Application.getComponents();
    for (var i = 0; i < components.length; i++)
        if (components[i]._stopTimer) components[i]._stopTimer();
}

function SetVariablePromptFocus(link) {
    var inputs = document.querySelectorAll('div[popupPanel] input[type=text]');
    for (var i = 0; i < inputs.length; i++)
        if (inputs[i].offsetParent) { inputs[i].focus(); return; }
}
