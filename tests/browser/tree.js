// In the browser: on the admin page, a toggle loads a branch and folds it again, a title lights up
// on hover, and a title opens the edit page, whose update reloads the tree frame (reflushmenu()).
const assert = require('assert');
const fs = require('fs');
const { chromium } = require('playwright-core');

(async () => {
	const browser = await chromium.launch({ executablePath: '/usr/bin/chromium', args: ['--no-sandbox', '--disable-gpu',
		'--disable-quic', '--no-first-run', '--disable-background-networking', '--disable-component-update', '--disable-sync'] });
	try {
		fs.rmSync(__dirname + '/../../src/AjaxTreeView/xml', { recursive: true, force: true });
		const page = await browser.newPage();
		await page.goto('http://localhost/LTTreeView/index.htm');
		const menu = page.frame({ name: 'menu' });
		await menu.waitForSelector('#l_1', { state: 'attached' });
		const toggle = menu.locator("img[onclick=\"changeimage(this,'1')\"]");
		await toggle.click();
		await menu.locator('#l_1').getByText('笔记本').waitFor();
		assert.match(await toggle.getAttribute('src'), /NodeImg2\.gif$/);
		await menu.locator('#l_1 img[onclick*="1-1"]').first().click();
		await menu.locator('#l_1-1').getByText('游戏本').waitFor();
		await toggle.click();
		assert.strictEqual(await menu.locator('#l_1').innerHTML(), '');
		assert.match(await toggle.getAttribute('src'), /NodeImg1\.gif$/);
		const title = menu.getByText('电脑');
		await title.hover();
		assert.strictEqual(await title.getAttribute('class'), 'nodeover');
		await page.mouse.move(600, 400);
		assert.strictEqual(await title.getAttribute('class'), '');
		await menu.getByText('手机').click();
		const main = page.frame({ name: 'main' });
		await main.waitForURL(/editCataNode\.aspx\?num=2$/);
		assert.strictEqual(await main.inputValue('#cata_name'), '手机');
		await main.fill('#cata_name', '移动电话');
		page.once('dialog', d => d.accept());
		await main.click('#editnode');
		await menu.getByText('移动电话').waitFor();
		console.log('browser: tree expands, folds, highlights, edits and reloads');
	} finally {
		await browser.close();
	}
})().catch(e => { console.error(e); process.exit(1); });
