// Stand-in for SWFObject, the script that embeds the amCharts Flash movies: Flash does not run in
// current browsers, so write() puts a blank placeholder with a link to the chart's data.
function SWFObject(movie, id, width, height) {
    this.id = id; this.width = width; this.height = height; this.variables = {};
}
SWFObject.prototype.addVariable = function (name, value) { this.variables[name] = value; };
SWFObject.prototype.addParam = function () { };
SWFObject.prototype.write = function (elementId) {
    var box = document.createElement('div');
    box.id = this.id;
    box.style.width = /%$/.test(this.width) ? this.width : this.width + 'px';
    box.style.height = this.height + 'px';
    box.style.border = '1px solid #ccc';
    var link = document.createElement('a');
    link.href = unescape(this.variables['data_file']);
    link.appendChild(document.createTextNode('Graph data'));
    box.appendChild(link);
    document.getElementById(elementId).appendChild(box);
};
