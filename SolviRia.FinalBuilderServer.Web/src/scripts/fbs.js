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

// ManageProjectFiles: asks before an upload replaces a file of the same name, and before leaving with a chosen file not uploaded.
function checkExisting(uploadId, filesId) {
    var name = document.getElementById(uploadId).value.replace(/^.*[\\\/]/, '');
    return name == '' || ('|' + document.getElementById(filesId).value).indexOf('|' + name + '|') < 0 || confirm('Replace the existing file ' + name + '?');
}

function checkHasUploaded(uploadId, filesId, panelId) {
    var upload = document.getElementById(uploadId);
    return !upload || upload.value == '' || confirm('The chosen file has not been uploaded. Leave anyway?');
}

// ucTimeTrigger: the interval box keeps digits only.
function ValidateIntervalValue(id) {
    var box = document.getElementById(id);
    box.value = box.value.replace(/\D/g, '');
}

// ucRunProcessTrigger: a check box shows or hides its details row.
function showHide(checkBox, id) {
    document.getElementById(id).style.display = checkBox.checked ? '' : 'none';
}

// ConditionEdit and its editors: a radio button shows or hides its panel; a validator follows it.
function toggleElement(elementId, radioId, display) {
    document.getElementById(elementId).style.display = document.getElementById(radioId).checked ? display : 'none';
}

function toggleValidation(id, enabled) {
    var validator = document.getElementById(id);
    if (validator && typeof ValidatorEnable == 'function') ValidatorEnable(validator, enabled);
}
